/*
 * Draws a sphere mesh pushed in or out by a heightmap texture, placed and spun by time-driven
 * expressions. The constructor builds an icosahedron, subdivides it five times onto the unit
 * sphere, and uploads vertex and index buffers, so it needs a current OpenGL context. Initialize
 * must run before Draw because it compiles the shader that Draw binds. Each Update evaluates the
 * six expressions against Timer, copies the base vertices into vertexData and recomputes averaged
 * face normals in parallel. Draw then streams vertexData into the vertex buffer and draws the
 * fixed index list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.ComponentModel;
using System.Threading.Tasks;
using Talnetec.Core;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Effects {
	public class BlobHeightmap : Effect {
		/// <summary>
		/// Interleaved layout of eight floats: position at byte 0, texture coordinate at byte 12,
		/// normal at byte 20; the pointer offsets in Draw depend on this field order.
		/// </summary>
		public struct Vertex {
			public float x;
			public float y;
			public float z;
			public float u;
			public float v;
			public float nx;
			public float ny;
			public float nz;
			/// <summary>
			/// Scales only the position to unit length, which projects a midpoint back onto the
			/// unit sphere; uv and normal are left alone, and a position at the origin gives NaN
			/// components.
			/// </summary>
			public void Normalize() {
				float l = (float)Math.Sqrt(x * x + y * y + z * z);
				x /= l;
				y /= l;
				z /= l;
			}
			/// <summary>
			/// Eight 4-byte floats, 8 × 4 = 32; must be kept in step with the fields if any are
			/// added or removed.
			/// </summary>
			public static readonly int SizeInBytes = 32;
		}
		/// <summary>
		/// Color texture, bound to unit 0 and sampled by the fragment shader.
		/// </summary>
		public Texture m_texture;
		/// <summary>
		/// Height texture, bound to unit 1; its red channel scales each vertex's distance from the
		/// center.
		/// </summary>
		public Texture m_heightmap;

		[Parameter]
		public Texture texture { get { return m_texture; } set { m_texture = value; } }
		[Parameter]
		public Texture Heightmap { get { return m_heightmap; } set { m_heightmap = value; } }

		/// <summary>
		/// Each Parser is an expression evaluated against Timer in Update; the fields further down
		/// hold the expressions actually used until a value is assigned.
		/// </summary>
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		[Description("Blob x value")]
		public Parser Pos_x { get { return pos_x; } set { pos_x = value; } }
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		[Description("Blob y value")]
		public Parser Pos_y {get{return pos_y;} set{pos_y=value;}}
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		[Description("Blob z value")]
		public Parser Pos_z {get{return pos_z;} set{pos_z=value;}}

		[Parameter]
		[DefaultValue(typeof(Parser), "t*3")]
		[Description("Blob rotation x value")]
		public Parser Rot_x {get{return rot_x;} set{rot_x=value;}}
		[Parameter]
		[DefaultValue(typeof(Parser), "t*6")]
		[Description("Blob rotation y value")]
		public Parser Rot_y {get{return rot_y;} set{rot_y=value;}}
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		[Description("Blob rotation z value")]
		public Parser Rot_z {get{return rot_z;} set{rot_z=value;}}
		
		Parser pos_x = new Parser("0");
		Parser pos_y = new Parser("0");
		/// <summary>
		/// With an identity modelview in Draw, z = -10 puts the blob ten units in front of the
		/// camera, inside the 0.2 to 7000 depth range of projMat.
		/// </summary>
		Parser pos_z = new Parser("-10");
		
		Parser rot_x = new Parser("t*3");
		Parser rot_y = new Parser("t*6");
		Parser rot_z = new Parser("1");
		
		// Unmodified vertices
		List<Vertex> verticesUnmodified;
		/// <summary>
		/// Flat list of triangle index triples; 16-bit indices limit the mesh to 65535 vertices.
		/// </summary>
		List<ushort> facelistUnmodified;
		// Buffer objects handed to opengl
		int vertexBuffer, elementBuffer, normalBuffer;
		
		// Vertices to actually use/edit
		Vertex[] vertexData;
		/// <summary>
		/// Built once in the constructor from the aspect ratio configured at that moment, with a
		/// vertical field of view of 0.6 radians.
		/// </summary>
		Matrix4 projMat;

		Shader shader;

		/// <summary>
		/// Written by Update and read by Draw; the rotations are passed to GL.Rotate, which takes
		/// degrees.
		/// </summary>
		float posX, posY, posZ;
		float rotX, rotY, rotZ;
		
		#region vertshader
		/// <summary>
		/// Multiplies each position by the red channel of Texture1 at the vertex's uv, so a sample
		/// of 0.5 draws the vertex halfway toward the center; the normal it passes on comes from
		/// the unscaled positions.
		/// </summary>
		static string vertexShader =
@"
		varying vec3 normal;
uniform sampler2D Texture1;
varying vec3 viewDirection;
varying vec2 uv;

void main(void)
{
    vec4 objPos = gl_ModelViewMatrix * gl_Vertex;
    viewDirection = -objPos.xyz;
    normal = gl_NormalMatrix * normalize(gl_Normal);
    uv = gl_MultiTexCoord0.xy;
	float r = texture2D(Texture1, uv).x;
    gl_Position =   gl_ModelViewProjectionMatrix * vec4(gl_Vertex.xyz * r, 1.0);
	
}
";
		#endregion
		#region fragshader
		/// <summary>
		/// Maps the eye-space normal from -1..1 into 0..1 and samples Texture0 with its xy, so a
		/// normal of (1, 0, 0) reads the texel at (1, 0.5).
		/// </summary>
		static string fragmentShader =
@"
varying vec3 normal;
uniform sampler2D Texture0;
varying vec3 viewDirection;
varying vec2 uv;

void main(void)
{
    float nDotV = dot(normal, normalize(viewDirection));
    float c = -nDotV ;
    gl_FragColor =  
        texture2D(Texture0, vec4(normalize(normal.xyz)*.5+.5,1).xy);
        //vec4(c+0.09, c+0.09, c+0.09, 1) + texture2D(Texture0, uv);
}
";
		#endregion
		/// <summary>
		/// Shared state for the Parallel.For in calculateNormals: one call per triangle adds that
		/// triangle's normal to each of its three vertices.
		/// </summary>
		private sealed class NormalAccumulator {
			public Vector3[] normals;
			public int[] connections;
			public BlobHeightmap owner;
			public Vertex[] vertices ;
			/// <summary>
			/// i arrives as a face number and becomes an offset into the index list, so face 2
			/// reads entries 6, 7 and 8. The normal is the cross product of the two unit edges from
			/// the first corner, so its direction follows the triangle's winding.
			/// </summary>
			public void AccumulateFace(int i) {
				i *= 3;
				Vector3 v0 = new Vector3();
				Vector3 v1 = new Vector3();
				Vector3 v2 = new Vector3();
				v0.X = vertices[owner.facelistUnmodified[i]].x;
				v0.Y = vertices[owner.facelistUnmodified[i]].y;
				v0.Z = vertices[owner.facelistUnmodified[i]].z;
				v1.X = vertices[owner.facelistUnmodified[i + 1]].x;
				v1.Y = vertices[owner.facelistUnmodified[i + 1]].y;
				v1.Z = vertices[owner.facelistUnmodified[i + 1]].z;
				v2.X = vertices[owner.facelistUnmodified[i + 2]].x;
				v2.Y = vertices[owner.facelistUnmodified[i + 2]].y;
				v2.Z = vertices[owner.facelistUnmodified[i + 2]].z;
				Vector3 u = owner.vectCreate(v0, v1);
				Vector3 v = owner.vectCreate(v0, v2);
				Vector3 normal = Vector3.Cross(u, v);
				normal.Normalize();

				// Neighboring triangles share vertices and run on different threads, so without
				// this lock concurrent += on the same slot could lose additions; one lock on
				// connections guards both arrays.
				lock (connections) {
					connections[owner.facelistUnmodified[i]]++;
					connections[owner.facelistUnmodified[i + 1]]++;
					connections[owner.facelistUnmodified[i + 2]]++;

					normals[owner.facelistUnmodified[i]].X += normal.X;
					normals[owner.facelistUnmodified[i]].Y += normal.Y;
					normals[owner.facelistUnmodified[i]].Z += normal.Z;

					normals[owner.facelistUnmodified[i + 1]].X += normal.X;
					normals[owner.facelistUnmodified[i + 1]].Y += normal.Y;
					normals[owner.facelistUnmodified[i + 1]].Z += normal.Z;

					normals[owner.facelistUnmodified[i + 2]].X += normal.X;
					normals[owner.facelistUnmodified[i + 2]].Y += normal.Y;
					normals[owner.facelistUnmodified[i + 2]].Z += normal.Z;
				}
			}
		}
		/// <summary>
		/// Vertex buffers use StreamDraw because Draw overwrites them every frame, while the index
		/// buffer is StaticDraw since the triangle list never changes after construction.
		/// </summary>
		public BlobHeightmap() {
			verticesUnmodified = new List<Vertex>();
			facelistUnmodified = new List<ushort>();
			projMat = Matrix4.CreatePerspectiveFieldOfView(0.6f, Configuration.get().AspectRatio, 0.2f, 7000.0f);
			genIsocahedron();
			vertexData = new Vertex[verticesUnmodified.Count];
			Vertex[] a = verticesUnmodified.ToArray();
			GL.GenBuffers(1, out vertexBuffer);
			GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);

			GL.BufferData<Vertex>(BufferTarget.ArrayBuffer, (IntPtr)(a.Length * Vertex.SizeInBytes),
				a, BufferUsageHint.StreamDraw);

			GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
			ushort[] b = facelistUnmodified.ToArray();
			GL.GenBuffers(1, out elementBuffer);
			GL.BindBuffer(BufferTarget.ElementArrayBuffer, elementBuffer);

			GL.BufferData<ushort>(BufferTarget.ElementArrayBuffer,
				(IntPtr)(b.Length * sizeof(ushort)), b, BufferUsageHint.StaticDraw);

			GL.BindBuffer(BufferTarget.ArrayBuffer, 0);

			GL.GenBuffers(1, out normalBuffer);
			GL.BindBuffer(BufferTarget.ArrayBuffer, normalBuffer);
			GL.BufferData<Vertex>(BufferTarget.ArrayBuffer, (IntPtr)(a.Length * Vertex.SizeInBytes),
				a, BufferUsageHint.StreamDraw);
			GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
		}
		public override void Initialize() {
			// Compiles the two shader sources; Draw calls shader.Bind, so this has to run first.
			shader = ShaderManager.LoadShaderByString("asdfasdf", vertexShader, fragmentShader);
		}

		/// <summary>
		/// Alternative base mesh: a unit tetrahedron of four faces, subdivided four times into 4 ×
		/// 4^4 = 1024 triangles.
		/// </summary>
		void genTetrahedron() {
			Vertex v;
			v.nx=v.x = 0;
			v.ny=v.y = 0;
			v.nz=v.z = 1; v.u = 0; v.v = 0;
			verticesUnmodified.Add(v);
			v.nx =v.x = .943f; v.ny=v.y = 0; v.nz=v.z = -.333f; v.u = 1f; v.v = 1f;
			verticesUnmodified.Add(v);
			v.nx =v.x = -.471f; v.ny=v.y = .816f; v.nz=v.z = -.333f; v.u = 0; v.v = 1f;
			verticesUnmodified.Add(v);
			v.nx =v.x = -.471f; v.ny=v.y = -.816f; v.nz=v.z = -.333f; v.u = 1f; v.v = 0;
			verticesUnmodified.Add(v);

			facelistUnmodified.Add(2); facelistUnmodified.Add(0); facelistUnmodified.Add(1);
			facelistUnmodified.Add(3); facelistUnmodified.Add(1); facelistUnmodified.Add(0);
			facelistUnmodified.Add(3); facelistUnmodified.Add(0); facelistUnmodified.Add(2);
			facelistUnmodified.Add(3); facelistUnmodified.Add(2); facelistUnmodified.Add(1);

			subdiv();
			subdiv();
			subdiv();
			subdiv();
		}
		/// <summary>
		/// Twelve unit icosahedron vertices, two poles at z = ±1 and two rings of five at z =
		/// ±0.447214, with normals equal to positions and u stepping by 0.2 around each ring. The
		/// twenty faces form a top cap, two middle bands and a bottom cap; five subdivisions turn
		/// them into 20 × 4^5 = 20480 triangles.
		/// </summary>
		void genIsocahedron() {
			verticesUnmodified.Add(new Vertex { x = 0.0f, y = 0.0f, z = 1.0f, u = 0.4f, v = 1.0f, nx = 0.0f, ny = 0.0f, nz = 1.0f });
			verticesUnmodified.Add(new Vertex { x = 0.894427f, y = 0.000000f, z = 0.447214f, u = 0.5f, v = 0.647584f, nx = 0.894427f, ny = 0.000000f, nz = 0.447214f });
			verticesUnmodified.Add(new Vertex { x = 0.276393f, y = 0.850651f, z = 0.447214f, u = 0.7f, v = 0.647584f, nx = 0.276393f, ny = 0.850651f, nz = 0.447214f });
			verticesUnmodified.Add(new Vertex { x = -0.723607f, y = 0.525731f, z = 0.447214f, u = 0.9f, v = 0.647584f, nx = -0.723607f, ny = 0.525731f, nz = 0.447214f });
			verticesUnmodified.Add(new Vertex { x = -0.723607f, y = -0.525731f, z = 0.447214f, u = 0.1f, v = 0.647584f, nx = -0.723607f, ny = -0.525731f, nz = 0.447214f });
			verticesUnmodified.Add(new Vertex { x = 0.276393f, y = -0.850651f, z = 0.447214f, u = 0.3f, v = 0.647584f, nx = 0.276393f, ny = -0.850651f, nz = 0.447214f });
			verticesUnmodified.Add(new Vertex { x = 0.723607f, y = 0.525731f, z = -0.447214f, u = 0.6f, v = 0.352416f, nx = 0.723607f, ny = 0.525731f, nz = -0.447214f });
			verticesUnmodified.Add(new Vertex { x = -0.276393f, y = 0.850651f, z = -0.447214f, u = 0.8f, v = 0.352416f, nx = -0.276393f, ny = 0.850651f, nz = -0.447214f });
			verticesUnmodified.Add(new Vertex { x = -0.894427f, y = 0.000000f, z = -0.447214f, u = 0.0f, v = 0.352416f, nx = -0.894427f, ny = 0.000000f, nz = -0.447214f });
			verticesUnmodified.Add(new Vertex { x = -0.276393f, y = -0.850651f, z = -0.447214f, u = 0.2f, v = 0.352416f, nx = -0.276393f, ny = -0.850651f, nz = -0.447214f });
			verticesUnmodified.Add(new Vertex { x = 0.723607f, y = -0.525731f, z = -0.447214f, u = 0.4f, v = 0.352416f, nx = 0.723607f, ny = -0.525731f, nz = -0.447214f });
			verticesUnmodified.Add(new Vertex { x = 0.0f, y = 0.0f, z = -1.0f, u = 0.5f, v = 0.0f, nx = 0.0f, ny = 0.0f, nz = -1.0f });

			facelistUnmodified.AddRange(new ushort[] { 0, 1, 2 });
			facelistUnmodified.AddRange(new ushort[] { 0, 2, 3 });
			facelistUnmodified.AddRange(new ushort[] { 0, 3, 4 });
			facelistUnmodified.AddRange(new ushort[] { 0, 4, 5 });
			facelistUnmodified.AddRange(new ushort[] { 0, 5, 1 });

			facelistUnmodified.AddRange(new ushort[] { 1, 10, 6 });
			facelistUnmodified.AddRange(new ushort[] { 2, 6, 7 });
			facelistUnmodified.AddRange(new ushort[] { 3, 7, 8 });
			facelistUnmodified.AddRange(new ushort[] { 4, 8, 9 });
			facelistUnmodified.AddRange(new ushort[] { 5, 9, 10 });

			facelistUnmodified.AddRange(new ushort[] { 6, 2, 1 });
			facelistUnmodified.AddRange(new ushort[] { 7, 3, 2 });
			facelistUnmodified.AddRange(new ushort[] { 8, 4, 3 });
			facelistUnmodified.AddRange(new ushort[] { 9, 5, 4 });
			facelistUnmodified.AddRange(new ushort[] { 10, 1, 5 });

			facelistUnmodified.AddRange(new ushort[] { 11, 7, 6 });
			facelistUnmodified.AddRange(new ushort[] { 11, 8, 7 });
			facelistUnmodified.AddRange(new ushort[] { 11, 9, 8 });
			facelistUnmodified.AddRange(new ushort[] { 11, 10, 9 });
			facelistUnmodified.AddRange(new ushort[] { 11, 6, 10 });

			subdiv();
			subdiv();
			subdiv();
			subdiv();
			subdiv();
		}
		/// <summary>
		/// Splits every triangle into four through its edge midpoints, each pushed onto the unit
		/// sphere. Midpoints are looked up with checkVert, so a neighbor sharing an edge reuses the
		/// same vertex and the mesh stays connected; new vertices go after the existing ones, so
		/// earlier indices stay valid.
		/// </summary>
		void subdiv() {
			List<ushort> newIndices = new List<ushort>();
			// Next free index; it equals the list count and is incremented together with every
			// Add.
			ushort vert = (ushort)verticesUnmodified.Count;
			for (int i = 0; i < facelistUnmodified.Count / 3; i++) {
				ushort i0 = facelistUnmodified[i * 3 + 0];
				ushort i1 = facelistUnmodified[i * 3 + 1];
				ushort i2 = facelistUnmodified[i * 3 + 2];

				Vertex v01;
				Vertex v12;
				Vertex v02;
				v01.x = (verticesUnmodified[i0].x + verticesUnmodified[i1].x) / 2;
				v01.y = (verticesUnmodified[i0].y + verticesUnmodified[i1].y) / 2;
				v01.z = (verticesUnmodified[i0].z + verticesUnmodified[i1].z) / 2;
				v01.u = (verticesUnmodified[i0].u + verticesUnmodified[i1].u) / 2;
				v01.v = (verticesUnmodified[i0].v + verticesUnmodified[i1].v) / 2;
				v01.nx = (verticesUnmodified[i0].nx + verticesUnmodified[i1].nx) / 2;
				v01.ny = (verticesUnmodified[i0].ny + verticesUnmodified[i1].ny) / 2;
				v01.nz = (verticesUnmodified[i0].nz + verticesUnmodified[i1].nz) / 2;
				v01.Normalize();
				ushort i01;
				// The lookup uses the normalized position, so it matches vertices already on the
				// sphere, whether original corners or midpoints added earlier in this pass.
				short n01 = checkVert(v01.x, v01.y, v01.z);
				if (n01 < 0) {
					i01 = vert++;
					verticesUnmodified.Add(v01);
				}
				else
					i01 = (ushort)n01;
				v12.x = (verticesUnmodified[i1].x + verticesUnmodified[i2].x) / 2;
				v12.y = (verticesUnmodified[i1].y + verticesUnmodified[i2].y) / 2;
				v12.z = (verticesUnmodified[i1].z + verticesUnmodified[i2].z) / 2;
				v12.u = (verticesUnmodified[i1].u + verticesUnmodified[i2].u) / 2;
				v12.v = (verticesUnmodified[i1].v + verticesUnmodified[i2].v) / 2;
				v12.nx = (verticesUnmodified[i1].nx + verticesUnmodified[i2].nx) / 2;
				v12.ny = (verticesUnmodified[i1].ny + verticesUnmodified[i2].ny) / 2;
				v12.nz = (verticesUnmodified[i1].nz + verticesUnmodified[i2].nz) / 2;
				v12.Normalize();
				ushort i12;
				n01 = checkVert(v12.x, v12.y, v12.z);
				if (n01 < 0) {
					i12 = vert++;
					verticesUnmodified.Add(v12);
				}
				else
					i12 = (ushort)n01;

				v02.x = (verticesUnmodified[i0].x + verticesUnmodified[i2].x) / 2;
				v02.y = (verticesUnmodified[i0].y + verticesUnmodified[i2].y) / 2;
				v02.z = (verticesUnmodified[i0].z + verticesUnmodified[i2].z) / 2;
				v02.u = (verticesUnmodified[i0].u + verticesUnmodified[i2].u) / 2;
				v02.v = (verticesUnmodified[i0].v + verticesUnmodified[i2].v) / 2;
				v02.nx = (verticesUnmodified[i0].nx + verticesUnmodified[i2].nx) / 2;
				v02.ny = (verticesUnmodified[i0].ny + verticesUnmodified[i2].ny) / 2;
				v02.nz = (verticesUnmodified[i0].nz + verticesUnmodified[i2].nz) / 2;
				v02.Normalize();
				ushort i02;
				n01 = checkVert(v02.x, v02.y, v02.z);
				if (n01 < 0) {
					i02 = vert++;
					verticesUnmodified.Add(v02);
				}
				else
					i02 = (ushort)n01;


				// Three corner triangles plus the center one (i12, i02, i01), a rotation of (i01,
				// i12, i02), so all four keep the parent's winding, which back-face culling in
				// Draw relies on.
				newIndices.Add(i0); newIndices.Add(i01); newIndices.Add(i02);
				newIndices.Add(i01); newIndices.Add(i1); newIndices.Add(i12);
				newIndices.Add(i02); newIndices.Add(i12); newIndices.Add(i2);
				newIndices.Add(i12); newIndices.Add(i02); newIndices.Add(i01);
			}
			System.Diagnostics.Debug.Assert(verticesUnmodified.Count < 65535, "fucked");
			// The list is replaced rather than extended, so each call multiplies the triangle
			// count by exactly four.
			facelistUnmodified.Clear();
			for (int i = 0; i < newIndices.Count; i++)
				facelistUnmodified.Add(newIndices[i]);
		}
		/// <summary>
		/// Linear scan returning the first vertex within 0.01 of the point on every axis, or -1
		/// when none matches; the short counter and result cover indices up to 32767.
		/// </summary>
		short checkVert(float x, float y, float z) {
			for (short i = 0; i < verticesUnmodified.Count; i++) {
				Vertex v = verticesUnmodified[i];
				if (Math.Abs(v.x - x) < .01 && Math.Abs(v.y - y) < .01 && Math.Abs(v.z - z) < .01) {
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Expressions are evaluated at the current Timer value, and vertexData is rebuilt from the
		/// base positions each frame, so normals are always computed from the unscaled sphere.
		/// </summary>
		public override object Update() {
			posX = pos_x.Get(Timer);
			posY = pos_y.Get(Timer);
			posZ = pos_z.Get(Timer);
			
			rotX = rot_x.Get(Timer);
			rotY = rot_y.Get(Timer);
			rotZ = rot_z.Get(Timer);
			

			vertexData = verticesUnmodified.ToArray();
			for (int i = 0; i < vertexData.Length; i++) {
				vertexData[i].x = verticesUnmodified[i].x;
				vertexData[i].y = verticesUnmodified[i].y;
				vertexData[i].z = verticesUnmodified[i].z;
			}
			// Works on vertexData in place, since array elements of a struct type are written
			// directly through the array reference.
			calculateNormals(vertexData);
			return base.Update();
		}


		/// <summary>
		/// Both matrix stacks are pushed here and popped at the end so the caller's matrices come
		/// back unchanged; culling and depth testing are switched on and left on.
		/// </summary>
		public override object Draw() {
			setBlend();

			GL.Enable(EnableCap.CullFace);
			GL.Enable(EnableCap.DepthTest);
			GL.MatrixMode(MatrixMode.Projection);
			GL.PushMatrix();
			GL.LoadMatrix(ref projMat);
			
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Translate(posX, posY, posZ);
			GL.Rotate(rotX, 1f, 0f, 0f);
			GL.Rotate(rotY, 0f, 1f, 0f);
			GL.Rotate(rotZ, 0f, 0f, 1f);
			shader.Bind();
			shader.SetUniform("Texture0", 0);
			texture.Bind(0);
			shader.SetUniform("Texture1", 1);
			Heightmap.Bind(1);
			GL.EnableClientState(ArrayCap.VertexArray);
			GL.EnableClientState(ArrayCap.TextureCoordArray);
			GL.EnableClientState(ArrayCap.NormalArray);
			GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
			// Stride 32 with offsets 0, 12 and 20 matches Vertex: three position floats, then two
			// uv floats, then the normal.
			GL.VertexPointer(3, VertexPointerType.Float, Vertex.SizeInBytes, 0);
			GL.TexCoordPointer(2, TexCoordPointerType.Float, Vertex.SizeInBytes, 12);
			GL.NormalPointer(NormalPointerType.Float, Vertex.SizeInBytes, 20);
            // Overwrites the whole buffer with this frame's data; the size equals the one
            // allocated in the constructor because the vertex count never changes afterwards.
            GL.BufferSubData<Vertex>(BufferTarget.ArrayBuffer, IntPtr.Zero,
                (IntPtr)(vertexData.Length * Vertex.SizeInBytes), vertexData);
			GL.BindBuffer(BufferTarget.ElementArrayBuffer, elementBuffer);
			// Count is indices, not triangles: 20480 triangles give 61440 indices.
			GL.DrawElements(BeginMode.Triangles, facelistUnmodified.Count, DrawElementsType.UnsignedShort, IntPtr.Zero);
			GL.DisableClientState(ArrayCap.TextureCoordArray);
			GL.DisableClientState(ArrayCap.VertexArray);
			GL.DisableClientState(ArrayCap.NormalArray);
			
			GL.MatrixMode(MatrixMode.Projection);
			GL.PopMatrix();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PopMatrix();
			Shader.UnBind();
			return null;
		}

		/// <summary>
		/// Unit direction from start to end, used by AccumulateFace for the two triangle edges.
		/// </summary>
		Vector3 vectCreate(Vector3 start, Vector3 end) {
			Vector3 result = new Vector3();
			result.X = end.X - start.X;
			result.Y = end.Y - start.Y;
			result.Z = end.Z - start.Z;
			result.Normalize();
			return result;
		}

		/// <summary>
		/// Gives each vertex the mean of its adjacent face normals: a vertex touched by six faces
		/// sums six unit normals and divides by six. The mean is not renormalized, so its length
		/// can be below one. Vertices touched by no face keep a zero normal, because the division
		/// is skipped for them.
		/// </summary>
		void calculateNormals(Vertex[] vertices) {
			NormalAccumulator accumulator = new NormalAccumulator();
			accumulator.vertices = vertices;
			accumulator.owner = this;
			accumulator.normals = new Vector3[accumulator.vertices.Length];
			accumulator.connections = new int[accumulator.vertices.Length];
			for (int i = 0; i < accumulator.vertices.Length; i++) {
				accumulator.normals[i].X = 0f;
				accumulator.normals[i].Y = 0f;
				accumulator.normals[i].Z = 0f;
				accumulator.connections[i] = 0;
			}

			// Face count is the index count divided by three; each face index is handed to
			// AccumulateFace on a worker thread.
			Parallel.For(0, facelistUnmodified.Count / 3, accumulator.AccumulateFace);
			for (int i = 0; i < accumulator.normals.Length; i++) {
				if (accumulator.connections[i] <= 0) {
					continue;
				}
				accumulator.normals[i].X /= accumulator.connections[i];
				accumulator.normals[i].Y /= accumulator.connections[i];
				accumulator.normals[i].Z /= accumulator.connections[i];
			}

			// Writes the normals into the passed array, which is vertexData when called from
			// Update.
			for (int i = 0; i < accumulator.vertices.Length; i++) {
				accumulator.vertices[i].nx = accumulator.normals[i].X;
				accumulator.vertices[i].ny = accumulator.normals[i].Y;
				accumulator.vertices[i].nz = accumulator.normals[i].Z;
			}
		}

	}
}
