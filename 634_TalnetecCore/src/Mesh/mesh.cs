/*
 * Keeps a polygon mesh (vertex positions, faces indexing into them, per-vertex normals and one
 * texture coordinate list per texture set) plus a Keyframer of transform channels, and compiles
 * the geometry into an OpenGL display list. Construction and deserialization both allocate a list
 * id with GL.GenLists, so a GL context must be current. MakeDisplayList must run before Draw,
 * which samples the channels, applies the transform and replays the list. After
 * DestroyInternalDataKeepDisplayList the normal and compile methods cannot run again.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Talnetec.Core.Log;
using Talnetec.Core.Math3d;
using OpenTK.Graphics;

namespace Talnetec.Core.Mesh {

[Serializable]
public class Mesh : IDeserializationCallback
{
	[NonSerialized]
	private Talnetec.Core.Log.Logger console;

	public List<Vec3> Vertices;
	public List<Face> Faces;
	/* all normals in mesh */
	public List<Vec3> Normals;
	
	/* textures */
	public List<List<TextureCoordinate>> Textures;
	
	public Dictionary<string, Material> Materials;

	public Matrix LocalAxis;

	public bool DrawNormals;
	
	public int DisplayList;
	
	public Keyframer Animation;
	
	public void OnDeserialization(object sender)
	{
		// The logger is not serialized and a stored list id belongs to another GL context, so both
		// are recreated and the list recompiled from the deserialized data.
		console = Talnetec.Core.Log.Logger.GetLogger("mesh");
		console.WriteLine("deserializing mesh");
		DisplayList = GL.GenLists(1);
		this.MakeDisplayList();
	}
	
	public Mesh()
	{				
		console = Talnetec.Core.Log.Logger.GetLogger("mesh");
		Vertices = new List<Vec3>();
		Faces = new List<Face>();
		Normals = new List<Vec3>();
		DisplayList = 0;
		Textures = new List<List<TextureCoordinate>>();
		LocalAxis = new Matrix();
		Animation = new Keyframer();
		DisplayList = GL.GenLists(1);
	}
	
	public Mesh(Dictionary<string, Material> materials)
		: this() {

		Materials = materials;
	}
	
	public void DestroyInternalDataKeepDisplayList()
	{
		// Afterwards Vertices, Faces, Normals and Textures are null and only the compiled list
		// stays usable through Draw; the forced collection reclaims the freed memory at once.
		if (Vertices != null) Vertices.Clear();
		if (Faces != null) Faces.Clear();
		if (Normals != null) Normals.Clear();
		if (Textures != null) Textures.Clear();
		Vertices = null;
		Faces = null;
		Normals = null;
		Textures = null;
		// cleanup to reduce memory
		GC.Collect(); 
		GC.WaitForPendingFinalizers();
	}
	
	public void CalculateSmoothNormals()
	{
		console.WriteLine("starting calcnormal thread");
		CalculateFaceNormals();
		// Rebuilt so that entry n belongs to vertex n.
		this.Normals = new List<Vec3>();
		
		int vertIndex = -1;
		foreach(Vec3 vert in Vertices)
		{
			vertIndex++;
			Vec3 vertNormal = new Vec3();
			// Adds the normal of every face referencing this vertex, once per reference, then
			// normalizes; cost grows with vertices times face corners.
			foreach(Face f in Faces)
			{
				foreach(Vec3Index vi in f.data)
				{
					if (vi.Vec3 == vertIndex) {
						vertNormal += f.Normal;
					}
				}
			}			
			vertNormal.Normalize();
			this.Normals.Add(vertNormal);
		}
		console.WriteLine("stopping  calcnormal thread");
	}
	
	public void CalculateFaceNormals()
	{
		Vec3 crossprod;
		Vec3 edge0;
		Vec3 edge1;
		foreach(Face f in Faces)
		{
			crossprod = new Vec3();
			/*
				order in vertex2 vertex1 vertex3
				order can make the normals go the wrong way!
			*/
			edge0 = Vertices[f[0].Vec3] - Vertices[f[2].Vec3];	
			edge1 = Vertices[f[2].Vec3] - Vertices[f[1].Vec3];
			// Only the first three corners are used: corners (1,0,0), (0,0,0), (0,1,0) give edges
			// (1,-1,0) and (0,1,0).
			crossprod = Vec3.Cross(edge0, edge1);
			crossprod.Normalize();		

			f.Normal = crossprod;
		}		
	}

	private void activateTextureUnit( int unit)
	{
		switch (unit) {
		case 0:
			GL.ActiveTexture(TextureUnit.Texture0);
			break;
		case 1:
			GL.ActiveTexture(TextureUnit.Texture1);
			break;
		default:
			// Only units 0 and 1 are supported.
			throw new Error("activating non existing texture unit (#" + unit +")");
		}		
	}
	public void MakeDisplayList()
	{
		this.MakeDisplayListMultiTexture();
	}
	
	public void MakeDisplayListMultiTexture()
	{
		GL.NewList(DisplayList, ListMode.Compile);
		// Compiled into the list, so every replay enables alpha testing and discards fragments
		// with alpha at most 0.1.
		GL.AlphaFunc(AlphaFunction.Greater, 0.1f);
		GL.Enable(EnableCap.AlphaTest);
		int i;
		Material prevmat;
		foreach (Face f in Faces) {	
			i = 0;	
			// Every face binds its own material, even one equal to the previous face's; faces
			// without one keep whatever was bound before.
			prevmat = f.Material;
			if (prevmat != null) {
				prevmat.Bind();
			}		
			
			GL.Begin(BeginMode.Polygon);
			// Per corner the texture coordinates come first and the vertex last, because OpenGL
			// emits a vertex with the attributes set before it; no normals are sent on this path.
			foreach (Vec3Index d in f.data) {
				i = 0;
				// load texture
				for (; i < Textures.Count; i++) {
					// Texture set i goes to unit i using the corner's UV[i], so UV needs an entry
					// per texture set.
					Textures[i][d.UV[i]].glLoad(i);
				}
				// load geometry
				Vertices[d.Vec3].glLoad();
			}
			GL.End();
		}		

		GL.EndList();
	}
	
	public void MakeDisplayListSingleTexture()
	{
		// These calls run at once, before NewList, so they are not recorded in the list; texgen is
		// enabled and straight away disabled.
		GL.Enable(EnableCap.Texture2D);
		GL.Enable(EnableCap.TextureGenS);
		GL.Enable(EnableCap.TextureGenT);
		Material prevmat = null;
		GL.Disable(EnableCap.TextureGenS);
		GL.Disable(EnableCap.TextureGenT);
		GL.NewList(DisplayList, ListMode.Compile);
		Material mat2 = null;
		int texIndex = 0;
		foreach (Face f in Faces) {
			// Binds only when the material changes between consecutive faces, so faces grouped by
			// material save binds.
			if (prevmat != f.Material) {
				prevmat = f.Material;
				mat2 = f.Material;
				mat2.Bind();
			}
			GL.Begin(BeginMode.Polygon);
			
			foreach (Vec3Index d in f.data) {
				// Only texture set 0 and UV[0] are used, and Normals must be filled because each
				// corner's Normal index selects its normal.
				if (Textures[texIndex][d.UV[0]] != null) {
					Textures[texIndex][d.UV[0]].glLoad();
				}
				Normals[d.Normal].glLoadNormal();
				Vertices[d.Vec3].glLoad();
			}
			GL.End();
		}
		
		GL.EndList();
	}
	
	public void Draw(float keyFrame)
	{
		Vec3 pos = new Vec3();
		
		// keyFrame is a fraction of each channel's own last key time, so channels of different
		// length line up at 0 and 1. A channel with no keys yields 0, so a mesh without scale keys
		// draws at zero scale.
		pos.X = Animation[Keyframer.ChannelType.Pos_x].GetInterpolatedKeyframeNormalized(keyFrame);
		pos.Y = Animation[Keyframer.ChannelType.Pos_y].GetInterpolatedKeyframeNormalized(keyFrame);
		pos.Z = Animation[Keyframer.ChannelType.Pos_z].GetInterpolatedKeyframeNormalized(keyFrame);

		Vec3 scale = new Vec3();
		
		scale.X = Animation[Keyframer.ChannelType.Scale_x].GetInterpolatedKeyframeNormalized(keyFrame);
		scale.Y = Animation[Keyframer.ChannelType.Scale_y].GetInterpolatedKeyframeNormalized(keyFrame);
		scale.Z = Animation[Keyframer.ChannelType.Scale_z].GetInterpolatedKeyframeNormalized(keyFrame);
		
		Quaternion rotation = new Quaternion();

		rotation.X = Animation[Keyframer.ChannelType.Rotation_x].GetInterpolatedKeyframeNormalized(keyFrame);
		rotation.Y = Animation[Keyframer.ChannelType.Rotation_y].GetInterpolatedKeyframeNormalized(keyFrame);
		rotation.Z = Animation[Keyframer.ChannelType.Rotation_z].GetInterpolatedKeyframeNormalized(keyFrame);
		rotation.W = Animation[Keyframer.ChannelType.Rotation_w].GetInterpolatedKeyframeNormalized(keyFrame);
		
		// Later matrix calls act first on vertices: the mesh is scaled, rotated, translated, then
		// placed by LocalAxis. The current matrix stays changed, so callers must save and restore
		// it themselves.
		LocalAxis.glMul();
		
		
		GL.Translate(pos.X, pos.Y, pos.Z);
		rotation.glMul();
		GL.Scale(scale.X, scale.Y, scale.Z);
		
		
		GL.CallList(DisplayList);
	}
	
	public void Dump()
	{
		foreach(Material m in Materials.Values) {
			console.WriteLine( m.ToString() );
		}
		
		foreach(Vec3 v in Vertices) {
			console.WriteLine( v.ToString() );
		}
		
		foreach(Face f in Faces) {
			console.WriteLine( f.ToString() );
		}
	}
}
}
