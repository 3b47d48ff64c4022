/*
 * Animates scalar values over time with keyframes that carry tension, continuity and bias, and
 * applies such channels to OpenGL transforms. FloatAnimation keeps its keys sorted by time and
 * evaluates a cubic Hermite curve between the two keys around the requested time. Its tangents
 * come from the neighbouring keys and each key's tension, continuity and bias. Float3Animation
 * groups X, Y and Z channels, using a default component for any null channel. PRSAnimation uses
 * its position and rotation channels to translate and rotate the current GL matrix, while the
 * camera and target node classes only hold data and print it.
 */
using System;
using System.Runtime;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Collections.Generic;
using System.Collections;
using Talnetec.Core.SceneGraph;

namespace Talnetec.Core.Engine3d
{
	/// <summary>
	/// TCB keyframe
	/// </summary>
	public class Keyframe : IComparable<Keyframe>
	{
		float _time;
		float _value;
		float _tension;
		float _continuity;
		float _bias;

		public float Time
		{
			get	{ return _time; }
			set	{ _time = value; }
		}

		public float Value
		{
			get	{ return _value; }
			set	{ _value = value; }
		}
		public float Tension
		{
			get	{ return _tension; }
			set	{ _tension = value; }
		}
		public float Continuity
		{
			get	{ return _continuity; }
			set	{ _continuity = value; }
		}
		public float Bias
		{
			get	{ return _bias; }
			set	{ _bias = value; }
		}

		/// <summary>
		/// With tension, continuity and bias at 0, getValue's tangent at a key becomes half the
		/// difference between its two neighbours' values, as in a Catmull-Rom spline.
		/// </summary>
		public Keyframe(float time, float value) {
			Time = time;
			Value = value;
			Tension = 0;
			Continuity = 0;
			Bias = 0;
		}
		
		public override string ToString ()
		{
			return string.Format("time {0} value {1}", Time,Value);
		}

		#region IComparable[Keyframe] implementation
		/// <summary>
		/// Compares by Time alone, which is the order List.Sort uses in FloatAnimation. Keys with
		/// equal times compare as equal, and List.Sort does not keep their relative order.
		/// </summary>
		public int CompareTo (Keyframe other)
		{
			return Time.CompareTo(other.Time);
		}
		#endregion

	}
	
	public class FloatAnimation : IEnumerable<Keyframe>
	{
		/// <summary>
		/// Kept in ascending Time order when keys are added with the default sort; getValue scans
		/// from the front and depends on that order.
		/// </summary>
		List<Keyframe> keys = new List<Keyframe>();
		
		/// <summary>
		/// Setting a key through the indexer does not re-sort; call SortKeys when the new key's
		/// time breaks the order.
		/// </summary>
		public Keyframe this[int i]
		{
			get { return keys[i]; }
			set { keys[i] = value; }
		}

		public Keyframe[] ToArray()
		{
			return keys.ToArray();
		}
		
		public int Count {
			get { return keys.Count; }
		}
		
		public void SortKeys() {
			keys.Sort();
		}
		
		/// <summary>
		/// Passing sort as false allows adding many keys without sorting each time, but SortKeys
		/// must run before getValue.
		/// </summary>
		public void Add(Keyframe key, bool sort = true) {
			keys.Add(key);
			if(sort)
			{
				keys.Sort();
			}
		}
		
		public void Remove(Keyframe key) {
			keys.Remove(key);
		}
		
		/// <summary>
		/// Returns 0 with no keys and the single value with one key. Before the first key it
		/// returns the first value, and at or after the last key the last value. A time equal to a
		/// key's time returns that key's value exactly; any other time is interpolated.
		/// </summary>
		public float getValue(float time) {
            if (keys.Count == 0)
            {
                // No key in the collection, so we return the default value
                return 0;
            }
            if (keys.Count == 1)
            {
                // Only one key in the collection, so we return this key's
                // value directly.
                return keys[0].Value;
            }
            
			// outside left boundry, still here now
			if(time < keys[0].Time) {
				return keys[0].Value;
			}
			
            // Ends as the index of the last key earlier than time; -1 means no later key exists,
            // so time lies past the last key.
            int keyIndex = -1;
            for (int i = 0; i < keys.Count; i++)
            {
                float keyTime = keys[i].Time;

                // Keys are sorted, so the first one found with time greater
                // than time passed in has its previous object stored
                // in the keyIndex variable.
                if (keyTime == time)
                {
                    return keys[i].Value;
                }
                if (keyTime > time)
                {
                    keyIndex = i-1;
                    break;
                }
            }
			
            if (keyIndex == -1)
            {
                // We didn't find a key with a time greater than the time
                // passed in, so return the last key.
				if(time < keys[0].Time) {
	                return keys[0].Value;
				}
                return keys[keys.Count-1].Value;
            }
			
            // This is the Catmull-Rom polynomial from page 8
            // http://graphics.idav.ucdavis.edu/education/CAGDNotes/Catmull-Rom-Splines/Catmull-Rom-Splines.pdf
            // Get four keyframes
            
            // Two keyframes before our intended time
            // (this may be the same keyframe)
            int t1 = keyIndex-1 >= 0 ? keyIndex-1 : 1;
            int t2 = keyIndex;
            
            // Two following keyframes
            // (again may be the same keyframe)
            int t3 = keyIndex + 1;
            // In the last segment t4 is Count-2, which equals keyIndex, so p3 equals p1. Likewise,
            // for the first segment t1 is index 1, so p0 equals p2.
            int t4 = (keyIndex + 2 < keys.Count) 
                ? (keyIndex+2) : (keys.Count-2);
            
            float p0 = keys[t1].Value;
            float p1 = keys[t2].Value;
            float p2 = keys[t3].Value;
            float p3 = keys[t4].Value;
            //
			float tension1 = keys[t2].Tension;
            float tension2 = keys[t3].Tension;
			float continuity1 = keys[t2].Continuity;
            float continuity2 = keys[t3].Continuity;
			float bias1 = keys[t2].Bias;
            float bias2 = keys[t3].Bias;

			// Equal values at both ends of the segment are returned directly, so the curve stays
			// flat between them whatever the outer keys hold.
			if(p1 == p2) {
				return p1;
			}
            
            float time1 = keys[t2].Time;
            float time2 = keys[t3].Time;
            
            float dt = time2 - time1;
            
            // t is the 0..1 position within the segment; h1 to h4 are the Hermite basis weights
            // for start value, start tangent, end value and end tangent.
            float t = (time - time1) / dt;
            float c2 = t*t;
            float c3 = t*t*t;
			
			float h1 = 2f * c3 - 3f * c2 + 1f;
			float h2 = c3 - 2f * c2 + t;
			float h3 = -2 * c3 + 3f * c2;
			float h4 = c3 - c2;
			
            // The start tangent (temp1) and end tangent (temp2) are weighted sums of the value
            // steps on either side, scaled by that key's tension, bias and continuity.
            float temp1 = 0.5f * (1f-tension1) * (1f+bias1) * (1f-continuity1) * (p1 - p0)
            			+ 0.5f * (1f-tension1) * (1f-bias1) * (1f+continuity1) * (p2 - p1);
            float temp2 = 0.5f * (1f-tension2) * (1f+bias2) * (1f+continuity2) * (p2 - p1)
            			+ 0.5f * (1f-tension2) * (1f-bias2) * (1f-continuity2) * (p3 - p2);

			// Example with keys (0,0), (1,10), (2,20), (3,40), all parameters 0, at time 1.5:
			// keyIndex is 1 and t is 0.5, giving h1 0.5, h2 0.125, h3 0.5, h4 -0.125 and tangents
			// 10 and 15. The result is 5 + 1.25 + 10 - 1.875 = 14.375.
			float finalValue = h1*p1 + h2*temp1 + h3*p2 +	h4*temp2;
			
			return finalValue;
		}
		
		public override string ToString ()
		{
			return "Keys: " + keys.Count;
		}
		
		/// <summary>
		/// Writes one controlpoint element per key: time as x, value as y, and t, c and b for
		/// tension, continuity and bias. AppendFormat formats the numbers with the current culture.
		/// </summary>
		public string ToXml()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			foreach(Keyframe k in keys) {
				sb.AppendFormat("<controlpoint x=\"{0}\" y=\"{1}\" t=\"{2}\" c=\"{3}\" b=\"{4}\" />", k.Time, k.Value, k.Tension, k.Continuity, k.Bias);
				sb.AppendLine();
			}
			return sb.ToString();
		}

		#region IEnumerable[Keyframe] implementation
		public IEnumerator<Keyframe> GetEnumerator (){
			foreach(Keyframe key in keys) {
				yield return key;
			}
		}
		#endregion

		#region IEnumerable implementation
		IEnumerator IEnumerable.GetEnumerator (){
			foreach(Keyframe key in keys) {
				yield return key;
			}
		}
		#endregion

	}
	
	public class Float3Animation
	{
		public FloatAnimation X;
        public FloatAnimation Y;
        public FloatAnimation Z;
		
		public void glTranslate(float time, Vector3 defPos) 
		{
			// Each null channel uses the matching defPos component, so an animation with only an X
			// channel keeps the default Y and Z.
			float x = X==null ? defPos.X : X.getValue(time);
			float y = Y==null ? defPos.Y : Y.getValue(time);
			float z = Z==null ? defPos.Z : Z.getValue(time);
			GL.Translate(x,y,z);	
		}
		
		/// <summary>
		/// Rotate XYZ
		/// </summary>
		public void glRotateXYZ(float time, Vector3 defRot) {
            float rot_x = X == null ? defRot.X : X.getValue(time);
            float rot_y = Y == null ? defRot.Y : Y.getValue(time);
            float rot_z = Z == null ? defRot.Z : Z.getValue(time);

         	// GL.Rotate takes degrees. The rotations are issued X, Y, Z against the current
         	// matrix, so vertices end up rotated about Z first, then Y, then X.
         	GL.Rotate(rot_x,1f,0f,0f);
        	GL.Rotate(rot_y,0f,1f,0f);
        	GL.Rotate(rot_z,0f,0f,1f);
		}
		
		public Vector3 getValue(float time, Vector3 defVal) 
		{
			float x = X==null ? defVal.X : X.getValue(time);
			float y = Y==null ? defVal.Y : Y.getValue(time);
			float z = Z==null ? defVal.Z : Z.getValue(time);
			return new Vector3(x,y,z);
		}
		
		public override string ToString ()
		{
			return "x["+this.X + "] y[" + this.Y + "] z["+this.Z+"]";
		}
	}
	
	public class PRSAnimation : SceneNode
	{
		
		public Float3Animation Position;
		public Float3Animation Rotation;
		public Float3Animation Scale;
		
		public void glLoadPos(float time, Vector3 defPos)
		{
			// Without a Position animation it translates by defPos, the same result as a
			// Float3Animation whose channels are all null.
			if(this.Position != null) {
				this.Position.glTranslate(time, defPos);
			} else {
				GL.Translate(defPos.X,defPos.Y,defPos.Z);
			}
		}
		
		public void glLoadRot(float time)
		{
			// Nothing is applied when Rotation is null; its null channels default to 0 degrees.
			if(this.Rotation != null) {
				this.Rotation.glRotateXYZ(time, new Vector3(0,0,0));
			}
		}
		
		public override string ToString ()
		{
			return this.Name + " p[" + this.Position + "] r["+this.Rotation  + "] s["+this.Scale +"]";
		}

	}
	
	public class LooakatCameraAnimation : SceneNode
	{
		public Float3Animation Position;
		public FloatAnimation Roll;
		public Float3Animation Scale;
	
		public override string ToString ()
		{
			return this.Name + " p[" + this.Position + "] r["+this.Roll  + "] s["+this.Scale +"]";
		}
	
	}
	
	public class CamTarget : SceneNode
	{
		public Vector3 Position;
		
		public override string ToString ()
		{
			return this.Name + " "+ this.Position;
		}
	}
	
}
