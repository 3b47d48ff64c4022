/*
 * Builds a sphere mesh once and draws it every frame as a moving blob whose vertex distances come
 * from a formula. The constructor places four unit-length corners and four triangles, splits every
 * triangle three times, and compiles a flat-colour shader. Each Draw advances the phase s, copies
 * timer into the amplitude Parser, and rotates the model. It then emits each triangle in immediate
 * mode, with every unit vertex scaled by the Parser's result for that vertex's x and y.
 */
using System;
using OpenTK.Graphics;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class BlobPixelshaded : Effect
	{
		/// <summary> interne tijdseenheid </summary>
		[Parameter(Description = "interne tijdseenheid")]
		public float timer;
		
		/// <summary> iets met de amplitude </summary>
		[Parameter(Description = "iets met de amplitude")]
		public Parser amplitude;
		
		/// <summary> texture object </summary>
		[Parameter(Description = "texture object")]
		public Texture texture;
		
		/// <summary>
		/// Compiled in the constructor and bound only around the triangle pass in Draw.
		/// </summary>
		private Shader shader;
		
		/// <summary> A vertex consisting of 3 position coordinates and 2 texture coordinates</summary>
		public struct Vertex
		{
			/// <summary> Position coordinates </summary>
			public float x, y, z;
			/// <summary> Texture coordinates </summary>
			public float u, v;
		};
		
		/// <summary>
		/// vertices holds boxed Vertex values; facelist holds int indices read in triples, one
		/// triple per triangle.
		/// </summary>
		private System.Collections.ArrayList vertices, facelist;
		/// <summary>
		/// Phase that grows by 0.1 per Draw and drives the three rotation angles.
		/// </summary>
		private float s;
		/// <summary> The constructor of the effect </summary>
		public BlobPixelshaded()
		{
			this.vertices = new System.Collections.ArrayList();
			this.facelist = new System.Collections.ArrayList();
            float sn;
			Vertex v;
			// Each corner is divided by its own length, so it lies on the unit sphere:
			// (10,-10,-10)/sqrt(300) equals (1,-1,-1)/sqrt(3).
			sn = (float)Math.Sqrt(300);
			v.x = 10.0f / sn; v.y = -10.0f / sn; v.z = -10.0f / sn; v.u = 0; v.v = 0; //vertex 0
			this.vertices.Add(v);
			sn = (float)Math.Sqrt(100);
			v.x = 0.0f; v.y = 0.0f; v.z = 10.0f / sn; v.u = 1; v.v = 1; //vertex 1
			this.vertices.Add(v);
			sn = (float)Math.Sqrt(300);
			v.x = 10.0f / sn; v.y = 10.0f / sn; v.z = -10.0f / sn; v.u = 0; v.v = 1; //vertex 2
			this.vertices.Add(v);
            sn = (float)Math.Sqrt(200);
			v.x = -10.0f / sn; v.y = 0.0f; v.z = -10.0f / sn; v.u = 1; v.v = 0; //vertex 3
			this.vertices.Add(v);
			//Facelist
			this.facelist.Add(1);
            this.facelist.Add(0);
            this.facelist.Add(2);
			this.facelist.Add(0);
            this.facelist.Add(1);
            this.facelist.Add(3);
			this.facelist.Add(2);
			this.facelist.Add(0);
			this.facelist.Add(3);
			this.facelist.Add(1);
			this.facelist.Add(2);
			this.facelist.Add(3);
			// Each pass turns one face into four and adds three unshared midpoints per face, so
			// faces go 4, 16, 64, 256 and vertices 4, 16, 64, 256.
			subdiv(); subdiv(); subdiv();
            shader = new Shader("blob pixelshaded");
			// The vertex shader sets the object-space z to zero before the model-view-projection
			// transform, so the blob is flattened onto its own xy plane before it is rotated.
			shader.SetVertexByString (@"
		void main()
		{
		vec4 v = vec4(gl_Vertex);
		v.z = 0.0;
		gl_Position = gl_ModelViewProjectionMatrix * v;
		}");
			shader.SetFragmentByString (@"
		void main() {
		gl_FragColor = vec4(1.2,0.1,0.1,1.0);
		}");
			// Build runs after both sources are set.
			shader.Build();
        }
        private void subdiv()
        {
			System.Collections.ArrayList newlist = new System.Collections.ArrayList();
			// index starts at Count and rises once per Add, so indexA, indexB and indexC always
			// equal the list positions of the three midpoints.
			int index = this.vertices.Count;
			for (int i = 0; i < this.facelist.Count / 3; i++)
			{
				int index1 = (int)this.facelist[i * 3 + 0];
				int index2 = (int)this.facelist[i * 3 + 1];
				int index3 = (int)this.facelist[i * 3 + 2];
				Vertex vertex;
				vertex.x = (((Vertex)this.vertices[index1]).x + ((Vertex)this.vertices[index2]).x) / 2.0f;
				vertex.y = (((Vertex)this.vertices[index1]).y + ((Vertex)this.vertices[index2]).y) / 2.0f;
				vertex.z = (((Vertex)this.vertices[index1]).z + ((Vertex)this.vertices[index2]).z) / 2.0f;
				int indexA, indexB, indexC;
				// Normalising the midpoint pushes it back onto the unit sphere. The uv values are
				// averaged without normalising. For example, corners 1 (0,0,1) and 2
				// (0.577,0.577,-0.577) average to (0.289,0.289,0.211) and then scale to about
				// (0.634,0.634,0.464).
				float f = (float)Math.Sqrt(vertex.x * vertex.x + vertex.y * vertex.y + vertex.z * vertex.z);
				indexA = index++;
				vertex.x /= f; vertex.y /= f; vertex.z /= f;
				vertex.u = (((Vertex)this.vertices[index1]).u + ((Vertex)this.vertices[index2]).u) / 2.0f;
				vertex.v = (((Vertex)this.vertices[index1]).v + ((Vertex)this.vertices[index2]).v) / 2.0f;
				this.vertices.Add(vertex);
				vertex.x = (((Vertex)this.vertices[index2]).x + ((Vertex)this.vertices[index3]).x) / 2.0f;
				vertex.y = (((Vertex)this.vertices[index2]).y + ((Vertex)this.vertices[index3]).y) / 2.0f;
				vertex.z = (((Vertex)this.vertices[index2]).z + ((Vertex)this.vertices[index3]).z) / 2.0f;
				f = (float)Math.Sqrt(vertex.x * vertex.x + vertex.y * vertex.y + vertex.z * vertex.z);
				indexB = index++;
				vertex.x /= f; vertex.y /= f; vertex.z /= f;
				vertex.u = (((Vertex)this.vertices[index2]).u + ((Vertex)this.vertices[index3]).u) / 2.0f;
				vertex.v = (((Vertex)this.vertices[index2]).v + ((Vertex)this.vertices[index3]).v) / 2.0f;
				this.vertices.Add(vertex);
				vertex.x = (((Vertex)this.vertices[index1]).x + ((Vertex)this.vertices[index3]).x) / 2.0f;
				vertex.y = (((Vertex)this.vertices[index1]).y + ((Vertex)this.vertices[index3]).y) / 2.0f;
				vertex.z = (((Vertex)this.vertices[index1]).z + ((Vertex)this.vertices[index3]).z) / 2.0f;
				f = (float)Math.Sqrt(vertex.x * vertex.x + vertex.y * vertex.y + vertex.z * vertex.z);
				indexC = index++;
				vertex.x /= f; vertex.y /= f; vertex.z /= f;
				vertex.u = (((Vertex)this.vertices[index3]).u + ((Vertex)this.vertices[index1]).u) / 2.0f;
				vertex.v = (((Vertex)this.vertices[index3]).v + ((Vertex)this.vertices[index1]).v) / 2.0f;
				this.vertices.Add(vertex);
				// The three corner triangles and the centre triangle made from the midpoints.
				newlist.Add(index1); newlist.Add(indexA); newlist.Add(indexC); //face 0
				newlist.Add(indexA); newlist.Add(index2); newlist.Add(indexB); //face 1
				newlist.Add(indexC); newlist.Add(indexB); newlist.Add(index3); //face 2
				newlist.Add(indexB); newlist.Add(indexC); newlist.Add(indexA); //face 3
			}
			// facelist is replaced only after the loop because the loop still reads the old
			// triples.
			facelist.Clear();
			for (int i = 0; i < newlist.Count; i++)
			{
				facelist.Add(newlist[i]);
			}
		}
        /// <summary>
        /// calculates the radius of a point using strength and stuff
        /// </summary>
        /// <param name="x"> x int </param>
        /// <param name="y"> y int </param>
        public float radius(float x, float y, float z)
		{
            // z is never passed to the Parser. Slot 0 keeps whatever Draw last stored.
            amplitude.SetVar(1, x);
			amplitude.SetVar(2, y);
            return (amplitude.Calculate());
        }
        /// <summary> calculates ridged normals with radius dots </summary>
        /// <param name="x"> param </param>
        /// <param name="y"> param </param>
        public void radius_rw(float x, float y, float z)
        {
            // Shifts each coordinate back by 0.001, adds the absolute change in radius to that
            // coordinate, and normalises the result. The x and y components are emitted negated.
            float r = 0.001f;
			float v = this.radius(x, y, z);
            float v1 = x + Math.Abs(this.radius(x - r, y, z) - v);
            float v2 = y + Math.Abs(this.radius(x, y - r, z) - v);
            // radius passes only x and y, so this call gets the same inputs as v.
            float v3 = z + Math.Abs(this.radius(x, y, z - r) - v);
            v = (float)Math.Sqrt(v1*v1+v2*v2+v3*v3);
            GL.Normal3(-v1 / v, -v2 / v, v3 / v);
        }
        /// <summary> draws and OpenGL stuff </summary>
        /// <returns> a result </returns>
        public override object Draw()
		{
			// Pushed before LoadIdentity so that the final PopMatrix restores the caller's
			// model-view matrix.
			GL.PushMatrix();
			s += 0.1f;
			// Set once, before the loop, so every vertex in this frame sees the same timer.
			amplitude.SetVar(0, timer);
            GL.Clear(ClearBufferMask.DepthBufferBit);
			GL.FrontFace(FrontFaceDirection.Ccw);
			GL.Disable(EnableCap.CullFace);
			GL.Disable(EnableCap.Lighting);
            GL.LoadIdentity();
            // The sine term is multiplied by zero, so the offset is always -1 along z.
            GL.Translate(0, 0, Math.Sin(s) * 0 - 1);
            // After ten calls s is 1.0, which gives rotations of 30, 13 and 26 degrees.
            GL.Rotate(s * 30, 0, 0, 1);
            GL.Rotate(s * 13, 0, 1, 0);
            GL.Rotate(s * 26, 1, 0, 0);
			GL.Enable(EnableCap.Texture2D);
			texture.Bind();
            GL.Enable(EnableCap.TextureGenS);
            GL.Enable(EnableCap.TextureGenT);
			GL.Enable(EnableCap.Blend);
			GL.BlendFunc (BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
			GL.PushMatrix();
			GL.Color4(0, 1, 1, 1);
			shader.Bind();
            GL.Begin(BeginMode.Triangles);
            for (int f = 0; f < this.facelist.Count / 3; f++)
            {
                int i1 = (int)facelist[f * 3];
                int i2 = (int)facelist[f * 3 + 1];
                int i3 = (int)facelist[f * 3 + 2];
				// r is taken before radius_rw, because radius_rw overwrites slots 1 and 2. The
				// third argument s is ignored by radius. Normal and TexCoord come before Vertex3
				// because immediate mode attaches the current attributes to the vertex being
				// emitted.
				float r = radius(((Vertex)this.vertices[i1]).x, ((Vertex)this.vertices[i1]).y, s);
				this.radius_rw(((Vertex)this.vertices[i1]).x, ((Vertex)this.vertices[i1]).y, ((Vertex)this.vertices[i1]).z);
				GL.TexCoord2(((Vertex)this.vertices[i1]).u, ((Vertex)this.vertices[i1]).v);
                // The unit-sphere position times r gives the blob's displaced vertex.
                GL.Vertex3(((Vertex)this.vertices[i1]).x * r, ((Vertex)this.vertices[i1]).y * r, ((Vertex)this.vertices[i1]).z * r);
				r = radius(((Vertex)this.vertices[i2]).x, ((Vertex)this.vertices[i2]).y, s);
				this.radius_rw(((Vertex)this.vertices[i2]).x, ((Vertex)this.vertices[i2]).y, ((Vertex)this.vertices[i2]).z);
				GL.TexCoord2(((Vertex)this.vertices[i2]).u, ((Vertex)this.vertices[i2]).v);
                GL.Vertex3(((Vertex)this.vertices[i2]).x * r, ((Vertex)this.vertices[i2]).y * r, ((Vertex)this.vertices[i2]).z * r);
				r = radius(((Vertex)this.vertices[i3]).x, ((Vertex)this.vertices[i3]).y, s);
				this.radius_rw(((Vertex)this.vertices[i3]).x, ((Vertex)this.vertices[i3]).y, ((Vertex)this.vertices[i3]).z);
				GL.TexCoord2(((Vertex)this.vertices[i3]).u, ((Vertex)this.vertices[i3]).v);
                GL.Vertex3(((Vertex)this.vertices[i3]).x * r, ((Vertex)this.vertices[i3]).y * r, ((Vertex)this.vertices[i3]).z * r);
            }
			GL.End();
			// Leaves no program in use, so drawing after this effect does not use this shader.
			GL.UseProgram(0);
			GL.PopMatrix();
            GL.Disable(EnableCap.TextureGenS);
            GL.Disable(EnableCap.TextureGenT);
            // Restores the matrix saved at the top. Draw always returns null.
            GL.PopMatrix();
            return null;
		}
	}
}
