/*
 * Renders a textured blob. The constructor builds a unit-sphere mesh from a tetrahedron by
 * splitting its triangles four times. Draw scales each vertex by an expression-driven radius and
 * sends the triangles in immediate mode through a shader that only samples the texture. Vertices
 * and faces live in two ArrayLists that the constructor and subdiv fill and Draw only reads. The
 * amplitude expression is evaluated per vertex, with time in variable 0 and the vertex x and y in
 * variables 1 and 2.
 */
using System;
using System.Collections;
using System.ComponentModel;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Effects
{
	public class BlobPixelshaded:Effect{
		
		/// <summary>
		/// Position on the unit sphere plus texture coordinates; held boxed in vertices, so every
		/// cast reads a copy.
		/// </summary>
		public struct Vertex{
			public float x,y,z;
			public float u,v;
		};
		
		/// <summary>
		/// Expression for the per-vertex radius; Draw sets variable 0 to the time, and radius sets
		/// variables 1 and 2 to the vertex x and y before each evaluation.
		/// </summary>
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		[Description("Amplitude something")]
		public Parser amplitude {
			get { return m_amplitude; }
			set { m_amplitude = value; }
		}
		
		[Parameter]
		[Description("The texture")]
		public Texture texture {
			get { return m_texture; }
			set { m_texture = value; }
		}
		
		private Parser
			m_amplitude=new Parser("1");
		
	private Texture m_texture;
		private Shader shader;
		/// <summary>
		/// Boxed Vertex values addressed by index from facelist; subdiv only appends, so existing
		/// indices stay valid.
		/// </summary>
		private ArrayList vertices;
		/// <summary>
		/// Boxed int indices in groups of three, one group per triangle; the loops read Count/3
		/// groups.
		/// </summary>
		private ArrayList facelist;
		private float s;
		/// <summary>
		/// Perspective projection built in Initialize; Draw loads it, so Initialize must run first.
		/// </summary>
		Matrix4 projMat;
		public BlobPixelshaded()
		{
			vertices=new ArrayList();
			facelist=new ArrayList();
			
			// Each tetrahedron corner is divided by its own length to put it on the unit sphere:
			// sqrt(300) is the length of (10,10,10), so v1 and v3 get about 0.577 per axis.
			float l=(float) Math.Sqrt(300.0f);
			Vertex v1,v2,v3,v4;
			v1.x=(10.0f/l); v1.y=(-10.0f/l); v1.z=-(10.0f/l); v1.u = 0.0f; v1.v = 0.0f;
			vertices.Add(v1);	/* 0 */
			
			l=(float)Math.Sqrt(100.0f);
			v2.x=(0.0f/l); v2.y=(0.0f/l); v2.z=(10.0f/l); v2.u = 1.0f; v2.v = 1.0f;
			vertices.Add(v2);	/* 1 */
			
			l=(float) Math.Sqrt(300.0f);
			v3.x=(10.0f/l); v3.y=(10.0f/l); v3.z=-(10.0f/l); v3.u = 0.0f; v3.v = 1.0f;
			vertices.Add(v3);	/* 2 */
			
			l=(float)Math.Sqrt(200.0f);
			v4.x=(-10.0f/l); v4.y=(0.0f/l); v4.z=-(10.0f/l); v4.u = 1; v4.v = 0;
			vertices.Add(v4);	/* 3 */
			
			// Four triangles of vertex indices that cover the tetrahedron.
			facelist.Add(1);
			facelist.Add(0);
			facelist.Add(2);
			
			facelist.Add(0);
			facelist.Add(1);
			facelist.Add(3);
			
			facelist.Add(2);
			facelist.Add(0);
			facelist.Add(3);
			
			facelist.Add(1);
			facelist.Add(2);
			facelist.Add(3);

			// Each pass turns every triangle into four and adds three vertices per old triangle,
			// so faces and vertices both go 4, 16, 64, 256, 1024, and Draw sends 1024 triangles.
			subdiv();
			subdiv();
			subdiv();
			subdiv();
			// The vertex shader zeroes the object-space z before the model-view-projection
			// transform, so the mesh is flattened onto the z=0 plane before the rotations apply.
			// The fragment shader outputs only the texel at the interpolated uv, so the current
			// colour does not reach the output.
			shader=new Shader("blob pixelshaded");
			shader.SetVertexByString(
				@"
varying vec2 uv;
		void main()
		{
		vec4 v = vec4(gl_Vertex);
		v.z = 0.0;
		gl_Position = gl_ModelViewProjectionMatrix * v;
    uv = gl_MultiTexCoord0.xy;
		}");
			shader.SetFragmentByString(
@"
varying vec2 uv;
uniform sampler2D Texture0;
		void main() {

		gl_FragColor = texture2D(Texture0, uv);
		}"
			);
			
			shader.Build();
		}

		/// <summary>
		/// Splits every triangle into four by inserting the normalized midpoints of its edges.
		/// Neighbouring triangles don't share midpoints, so each triangle appends its own three.
		/// The indices a1, a2 and a3 are reserved before the Add calls. They match those calls only
		/// because the midpoints are appended in this order: v1-v2, v2-v3, v1-v3.
		/// </summary>
		void subdiv()
		{
			ArrayList newfacelist=new ArrayList();
			int vcount=vertices.Count;

			for (int i=0;i<facelist.Count/3;i++) {
               int v1,v2,v3;

               v1=(int) facelist[i*3+0];
               v2=(int) facelist[i*3+1];
               v3=(int) facelist[i*3+2];

               int a1=vcount++; int a2=vcount++; int a3=vcount++;
               
               Vertex vertex;
               
               // Example: the midpoint of v1 (0.577,-0.577,-0.577) and v2 (0,0,1) is
               // (0.289,-0.289,0.211), of length about 0.46, which normalizes to about
               // (0.628,-0.628,0.459). Exactly opposite endpoints would give length 0 and NaN
               // coordinates.
               vertex.x = (((Vertex) vertices[v1]).x + ((Vertex) vertices[v2]).x) / 2;
               vertex.y = (((Vertex) vertices[v1]).y + ((Vertex) vertices[v2]).y) / 2;
               vertex.z = (((Vertex) vertices[v1]).z + ((Vertex) vertices[v2]).z) / 2;
					float l=(float) Math.Sqrt(vertex.x * vertex.x + vertex.y * vertex.y + vertex.z * vertex.z);
					vertex.x/=l; vertex.y/=l; vertex.z/=l;
					
               // Texture coordinates are averaged linearly and not normalized; for example, (0,0)
               // and (1,1) give (0.5,0.5).
               vertex.u = (((Vertex) vertices[v1]).u + ((Vertex) vertices[v2]).u) / 2;
               vertex.v = (((Vertex) vertices[v1]).v + ((Vertex) vertices[v2]).v) / 2;
					
               vertices.Add(vertex);

               vertex.x = (((Vertex) vertices[v2]).x + ((Vertex) vertices[v3]).x) / 2;
               vertex.y = (((Vertex) vertices[v2]).y + ((Vertex) vertices[v3]).y) / 2;
               vertex.z = (((Vertex) vertices[v2]).z + ((Vertex) vertices[v3]).z) / 2;
					l=(float) Math.Sqrt(vertex.x * vertex.x + vertex.y * vertex.y + vertex.z * vertex.z);
					vertex.x/=l; vertex.y/=l; vertex.z/=l;
					
               vertex.u = (((Vertex) vertices[v2]).u + ((Vertex) vertices[v3]).u) / 2;
               vertex.v = (((Vertex) vertices[v2]).v + ((Vertex) vertices[v3]).v) / 2;
               vertices.Add(vertex);

               vertex.x = (((Vertex) vertices[v1]).x + ((Vertex) vertices[v3]).x) / 2;
               vertex.y = (((Vertex) vertices[v1]).y + ((Vertex) vertices[v3]).y) / 2;
               vertex.z = (((Vertex) vertices[v1]).z + ((Vertex) vertices[v3]).z) / 2;
					l=(float) Math.Sqrt(vertex.x * vertex.x + vertex.y * vertex.y + vertex.z * vertex.z);
					vertex.x/=l; vertex.y/=l; vertex.z/=l;
					
               vertex.u = (((Vertex) vertices[v3]).u + ((Vertex) vertices[v1]).u) / 2;
               vertex.v = (((Vertex) vertices[v3]).v + ((Vertex) vertices[v1]).v) / 2;
               vertices.Add(vertex);

               // Three corner triangles plus the middle one, each keeping the parent's winding
               // order.
               newfacelist.Add(v1); newfacelist.Add(a1); newfacelist.Add(a3);
               newfacelist.Add(a1); newfacelist.Add(v2); newfacelist.Add(a2);
               newfacelist.Add(a3); newfacelist.Add(a2); newfacelist.Add(v3);
               newfacelist.Add(a2); newfacelist.Add(a3); newfacelist.Add(a1);
				}
				
			// The old face list is read throughout the loop, so the new faces are collected
			// separately and replace it only afterwards.
			facelist.Clear();
			for (int i=0;i<newfacelist.Count;i++) {
				facelist.Add(newfacelist[i]);
				}
		}
		
		/// <summary>
		/// Evaluates the amplitude expression at the current Timer with x and y stored as variables
		/// 1 and 2; variable 0 must already hold the time, which Draw sets.
		/// </summary>
		public float radius(float x, float y, float z)
		{
			m_amplitude.SetVar(1,x);
			m_amplitude.SetVar(2,y);
		    return m_amplitude.Get(Timer);

		}
		/// <summary>
		/// Sets the current GL normal from finite differences. Each coordinate grows by the
		/// absolute change in radius over a 0.001 step along that axis. The vector is then
		/// normalized, and its x and y are negated. Example: with a constant radius at (0.6,0,0.8),
		/// all the differences are 0, the length is 1, and the normal is (-0.6,0,0.8).
		/// </summary>
		public void radius_rw(float x, float y, float z) {
		    float delta=0.001f;

		    float base_f=radius(x, y, z);
		    float eps_x=x+Math.Abs(radius(x-delta, y, z)-base_f);
		    float eps_y=y+Math.Abs(radius(x, y-delta, z)-base_f);
		    float eps_z=z+Math.Abs(radius(x, y, z-delta)-base_f);
		    base_f=(float) Math.Sqrt(eps_x*eps_x+eps_y*eps_y+eps_z*eps_z);
		
		    GL.Normal3(-eps_x/base_f, -eps_y/base_f, eps_z/base_f);
		}

		public override void Initialize()
		{
			projMat=Matrix4.CreatePerspectiveFieldOfView(0.6f, Configuration.get().AspectRatio, 0.2f, 7000.0f);

		}
		/// <summary>
		/// Pushes both matrix stacks and gives the amplitude expression the time. It then places
		/// the mesh 10 units in front of the camera, rotated in proportion to s, and emits every
		/// face with its vertices scaled by the radius.
		/// </summary>
		public override object Draw()
		{
			setBlend();

			GL.Enable(EnableCap.CullFace);
			GL.Enable(EnableCap.DepthTest);

			GL.MatrixMode(MatrixMode.Projection);
			GL.PushMatrix();
			GL.LoadMatrix(ref projMat);

			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();
			GL.LoadIdentity();
			
			// Time goes into variable 0 once per frame; radius then fills variables 1 and 2 for
			// each vertex.
			m_amplitude.SetVar(0,Timer);
			GL.Clear(ClearBufferMask.DepthBufferBit);
			GL.FrontFace(FrontFaceDirection.Ccw);
			GL.Disable(EnableCap.CullFace);
			GL.Disable(EnableCap.Lighting);

  			// Model-view is reset again here, so only the transform below is in effect. It moves
  			// the mesh 10 units along -z, then rotates it about z, y and x by s times 30, 13 and
  			// 26 degrees.
  			GL.LoadIdentity();
			GL.Translate(0, 0, Math.Sin(s)*-0 -10);
			GL.Rotate(s*30, 0, 0, 1);
  			GL.Rotate(s*13, 0, 1, 0);
  			GL.Rotate(s*26, 1, 0, 0);
			
			GL.Enable(EnableCap.Texture2D);
			m_texture.Bind();
			
				GL.Enable(EnableCap.TextureGenS);
				GL.Enable(EnableCap.TextureGenT);
				GL.Color4(0, 1, 1, 1);
				
				// Bound before Begin, since GL does not allow a program change between Begin and
				// End.
				shader.Bind();
		      GL.Begin(BeginMode.Triangles);

		   for(int i = 0; i < facelist.Count/3; ++i)
		   {
		       int v1, v2, v3;

		       v1 = (int)facelist[i*3+0];
		       v2 = (int)facelist[i*3+1];
		       v3 = (int)facelist[i*3+2];
		       
		       float distGain;
		       
		       // Each corner's unit-sphere position is multiplied by its radius; with the default
		       // amplitude of 1, the mesh stays the unit sphere. radius_rw runs before Vertex3 so
		       // that the normal it sets attaches to this vertex.
		       distGain=radius(((Vertex)(vertices[v1])).x, ((Vertex)(vertices[v1])).y, s);
		       radius_rw(((Vertex)(vertices[v1])).x, ((Vertex)(vertices[v1])).y, ((Vertex)(vertices[v1])).z);
		       GL.TexCoord2(((Vertex)(vertices[v1])).u, ((Vertex)(vertices[v1])).v);
		       GL.Vertex3(((Vertex)(vertices[v1])).x*distGain,((Vertex)(vertices[v1])).y*distGain,((Vertex)(vertices[v1])).z*distGain);
		
		       distGain=radius(((Vertex)(vertices[v2])).x, ((Vertex)(vertices[v2])).y, s);
		       radius_rw(((Vertex)(vertices[v2])).x, ((Vertex)(vertices[v2])).y, ((Vertex)(vertices[v2])).z);
		       GL.TexCoord2(((Vertex)(vertices[v2])).u, ((Vertex)(vertices[v2])).v);
		       GL.Vertex3(((Vertex)(vertices[v2])).x*distGain,((Vertex)(vertices[v2])).y*distGain,((Vertex)(vertices[v2])).z*distGain);

		       distGain=radius(((Vertex)(vertices[v3])).x, ((Vertex)(vertices[v3])).y, s);
		       radius_rw(((Vertex)(vertices[v3])).x, ((Vertex)(vertices[v3])).y, ((Vertex)(vertices[v3])).z);
		       GL.TexCoord2(((Vertex)(vertices[v3])).u, ((Vertex)(vertices[v3])).v);
		       GL.Vertex3(((Vertex)(vertices[v3])).x*distGain,((Vertex)(vertices[v3])).y*distGain,((Vertex)(vertices[v3])).z*distGain);
		   }
   			GL.End();

			// Each matrix mode has its own stack, so popping projection before model-view undoes
			// both pushes.
			GL.MatrixMode(MatrixMode.Projection);
			GL.PopMatrix();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PopMatrix();

   			// Texture generation and the program are reset so that later drawing doesn't inherit
   			// them.
   			GL.Disable(EnableCap.TextureGenS);
   			GL.Disable(EnableCap.TextureGenT);
   			GL.UseProgram(0);
			return null;
		}
	}
}
