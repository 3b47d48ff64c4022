/*
 * Mesh keeps vertices, faces, normals, one texture-coordinate list per texture unit and shared
 * materials, and compiles the faces into one OpenGL display list that Draw replays under a
 * keyframe-animated transform. The list id is reserved in the constructor and again after
 * deserialization, which also recompiles the list, so a GL context must be current at both times.
 * Smooth normals build on face normals, which CalculateSmoothNormals computes first. Once
 * DestroyInternalDataKeepDisplayList has nulled the geometry lists, only Draw still works.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using Tao.OpenGl;
using Talnetec.Core.Math3d;
using Talnetec.Core.Log;

namespace Talnetec.Core.Mesh {
	[Serializable]
	public class Mesh : System.Runtime.Serialization.IDeserializationCallback {
	
		public List<Vec3> Vertices;
		public List<Face> Faces;
		public List<Vec3> Normals;
		public List<List<TextureCoordinate>> Textures;	

		public Dictionary<string, Material> Materials;

		public Matrix LocalAxis;

		public bool DrawNormals=false;
		/// <summary>
		/// OpenGL list id; a serialized value is replaced when the mesh is deserialized.
		/// </summary>
		public int DisplayList=0;

		public Keyframer Animation;

		[NonSerialized]
		private Logger console;

		public Mesh()
		{
			console = Logger.GetLogger("mesh");
			Vertices = new List<Vec3>();
			Faces	 = new List<Face>();
			Normals  = new List<Vec3>();
			DisplayList = 0;
			Textures  = new List<List<TextureCoordinate>>();
			LocalAxis = new Matrix();
			Animation = new Keyframer();
	
			DisplayList = Gl.glGenLists( 1 );
		}	

		/// <summary>
		/// Keeps the caller's dictionary itself, so meshes built from it share their materials.
		/// </summary>
		public Mesh(Dictionary<string, Material> materials)
			:this() 
		{
			Materials = materials;			
		}

		public void OnDeserialization(object sender)
		{
			console = Logger.GetLogger("mesh");
			console.WriteLine("deserializing mesh");
			// An id from the serializing context means nothing here, so a new list is reserved and
			// rebuilt from the restored geometry.
			DisplayList = Gl.glGenLists(1);
			MakeDisplayList();
		}

		public void DestroyInternalDataKeepDisplayList() {
			if (Vertices!=null) Vertices.Clear();
			if (Faces!=null) Faces.Clear();
			if (Normals!=null) Normals.Clear();
			if (Textures!=null) Textures.Clear();
			Vertices = null;
			Faces = null;
			Normals = null;
			Textures=null;

			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		public void CalculateSmoothNormals(){
			console.WriteLine("starting calcnormal thread");
			CalculateFaceNormals();
			Normals = new List<Vec3>();
			int index = 0;

			// Normals[i] lines up with Vertices[i]. A face adds its normal once per corner that
			// uses the vertex: faces with normals (0,0,1) and (1,0,0) sharing vertex 3 give
			// (1,0,1), which is then normalized.
			foreach (Vec3 v in Vertices){
				Vec3 res = new Vec3();
				foreach (Face f in Faces){
					foreach(Vec3Index vi in f.data){
						if (vi.Vec3==index){
							//het neemt nu gewoonweg ook de facenormals mee
							res+=f.Normal;
						}
					}
				}
				res.Normalize();
				Normals.Add(res);
				index++;
			}
			console.WriteLine("stopping  calcnormal thread");
		}
		
		public void CalculateFaceNormals(){
			Vec3 vec;
			Vec3 v1;
			Vec3 v2;
			
			foreach (Face f in Faces){
				vec = new Vec3();
				// Only the first three corners are read, so a face needs at least three, and their
				// winding sets which way the normal points.
				v1	= Vertices[f[0].Vec3]-Vertices[f[2].Vec3];
				v2 	= Vertices[f[2].Vec3]-Vertices[f[1].Vec3];
					
				vec = Vec3.Cross(v1, v2);
					
				vec.Normalize();
				f.Normal = vec;
			}
		}
		
		private void activateTextureUnit(int unit) {
			switch (unit) {
				case 0: Gl.glActiveTexture(Gl.GL_TEXTURE0); break;
				case 1: Gl.glActiveTexture(Gl.GL_TEXTURE1); break;
				// Only units 0 and 1 are supported; any other unit throws.
				default:throw new Error("activating non existing texture unit (#"+unit+")");
			}
		}
		
		public void MakeDisplayList() {
			MakeDisplayListMultiTexture();
		}

		public void MakeDisplayListMultiTexture() {
			Gl.glNewList(DisplayList, Gl.GL_COMPILE);

			// The alpha test is recorded in the list: whenever it is replayed, fragments with
			// alpha at or below 0.1 are discarded.
			Gl.glAlphaFunc(Gl.GL_GREATER, 0.1f);
			Gl.glEnable(Gl.GL_ALPHA_TEST);
			
			
			int i;			
			Material mat;
			foreach (Face face in Faces) {
			
				i	= 0;
				mat = face.Material;
				// A face with no material draws with whatever material was bound last.
				if (mat!=null)
					mat.Bind();

				Gl.glBegin(Gl.GL_POLYGON);	
				foreach (Vec3Index vec in face.data) {

					i=0;
					// Texture coordinates for every unit must be set before glVertex, which emits
					// the vertex with the current attributes; vec.UV[i] indexes Textures[i]. This
					// path sends no normals.
					for (;i<Textures.Count;i++)
						Textures[i][vec.UV[i]].glLoad(i);
	
					Vertices[vec.Vec3].glLoad();
				}					
				Gl.glEnd();
			}
			Gl.glEndList();
		}
	

		public void MakeDisplayListSingleTexture() {
			// These texture and texgen calls run before glNewList, so they act at once and are not
			// stored in the list; texgen ends up disabled.
			Gl.glEnable(Gl.GL_TEXTURE_2D);

			Gl.glEnable(Gl.GL_TEXTURE_GEN_S);
			Gl.glEnable(Gl.GL_TEXTURE_GEN_T);
			Gl.glTexGend(Gl.GL_S, Gl.GL_TEXTURE_GEN_MODE, Gl.GL_SPHERE_MAP);
			Gl.glTexGend(Gl.GL_T, Gl.GL_TEXTURE_GEN_MODE, Gl.GL_SPHERE_MAP);
			
			Material prevMat = null;

			Gl.glDisable(Gl.GL_TEXTURE_GEN_S);
			Gl.glDisable(Gl.GL_TEXTURE_GEN_T);
			Gl.glNewList(DisplayList, Gl.GL_COMPILE);
	
			Material mat = null;

			int uvi = 0;
			foreach (Face face in Faces) {

				// A material is bound only when it differs from the previous face's, so faces
				// grouped by material save binds.
				if (prevMat!=face.Material) {
					prevMat = face.Material;
					mat		= face.Material;
					mat.Bind();
				}
				Gl.glBegin(Gl.GL_POLYGON);	
				foreach (Vec3Index vec in face.data) {
					
					// uvi stays 0, so only the first coordinate set and UV[0] are used.
					if (Textures[uvi][vec.UV[0]]!=null) {
						Textures[uvi][vec.UV[0]].glLoad();
					}
	
					Normals[vec.Normal].glLoadNormal();
					Vertices[vec.Vec3].glLoad();

				}					
				Gl.glEnd();
			}
			Gl.glEndList();
		}

		/// <summary>
		/// Draw multiplies onto the current matrix without saving it, so the caller must push and
		/// pop. The effective order on vertices is scale, then rotation, then translation, then
		/// LocalAxis.
		/// </summary>
		public void Draw(float keyFrame) {
			Vec3 pos;
			pos   = new Vec3();

			pos.X = Animation[Keyframer.ChannelType.Pos_x].GetInterpolatedKeyframeNormalized(keyFrame);
			pos.Y = Animation[Keyframer.ChannelType.Pos_y].GetInterpolatedKeyframeNormalized(keyFrame);
			pos.Z = Animation[Keyframer.ChannelType.Pos_z].GetInterpolatedKeyframeNormalized(keyFrame);

			Vec3 scale;
			scale = new Vec3();
			scale.X = Animation[Keyframer.ChannelType.Scale_x].GetInterpolatedKeyframeNormalized(keyFrame);
			scale.Y = Animation[Keyframer.ChannelType.Scale_y].GetInterpolatedKeyframeNormalized(keyFrame);
			scale.Z = Animation[Keyframer.ChannelType.Scale_z].GetInterpolatedKeyframeNormalized(keyFrame);
			
			Quaternion rotation;
			rotation = new Quaternion();
			rotation.X = Animation[Keyframer.ChannelType.Rotation_x].GetInterpolatedKeyframeNormalized(keyFrame);
			rotation.Y = Animation[Keyframer.ChannelType.Rotation_y].GetInterpolatedKeyframeNormalized(keyFrame);
			rotation.Z = Animation[Keyframer.ChannelType.Rotation_z].GetInterpolatedKeyframeNormalized(keyFrame);
			rotation.W = Animation[Keyframer.ChannelType.Rotation_w].GetInterpolatedKeyframeNormalized(keyFrame);
			
			LocalAxis.glMul();
			Gl.glTranslated(pos.X, pos.Y, pos.Z);
			rotation.glMul();
			Gl.glScaled(scale.X, scale.Y, scale.Z);
			
			Gl.glCallList(DisplayList);
		}

		public void Dump() {

			// Requires Materials, which only the dictionary constructor sets.
			foreach (Material m in Materials.Values) {
				console.WriteLine(m.ToString());
			}

			foreach (Vec3 v in Vertices) {
				console.WriteLine(v.ToString());
			}
			
			foreach (Face f in Faces) {
				console.WriteLine(f.ToString());
			}
		}
	}
}
