/*
 * Compiles a vertex and fragment shader pair and bakes the mesh from bolMpData into a display list
 * once, so Initialize must run before Draw. Each Draw feeds timer into the three expressions,
 * passes their results as uniforms, binds both textures and replays the list under its own
 * projection. The vertex shader rotates each vertex about X and Y by angles that depend on its
 * distance from the origin, which bends the mesh. The fragment shader multiplies the base texture
 * by the environment texture, looked up by the normal.
 */
using OpenTK.Graphics;
using Talnetec.Core;
namespace Talnetec.Effects
{
	public class BolMP : Effect
	{
		/// <summary>
		/// The environment lookup uses the xy of the normalized normal, so its coordinates lie in
		/// -1..1.
		/// </summary>
		static string fragmentShader = @"
			uniform sampler2D baseMap;
			uniform sampler2D environmentMap;

			varying vec2 Texcoord;
			varying vec3 fvNormal;

			void main( void ) {
			   gl_FragColor =  (texture2D( baseMap, Texcoord ) * texture2D( environmentMap, normalize( (fvNormal   )*0.5 ).xy));
			}";

		/// <summary>
		/// Angles are (z - |vertex|) / 20 times (x - 0.5): with z = 20, a vertex at length 10 and x
		/// = 1, xAngle = 0.5 * 0.5 = 0.25 rad, while x = 0.5 gives no X rotation. Normals get the
		/// same rotation.
		/// </summary>
		static string vertexShader = @"
			uniform float x;
			uniform float y;
			uniform float z;

			varying vec2 Texcoord;
			varying vec3 fvNormal;
			   
			void main( void )
			{
			   float lengte = ((z-length(gl_Vertex)) / 20.0);
			   float xAngle = lengte * (x-0.5);
			   float yAngle = lengte * (y-0.5);

			   mat3 rotxMat = mat3(
					 1,0,0,
					 0,cos(xAngle),sin(xAngle),
					 0,-sin(xAngle),cos(xAngle));
			         
			   mat3 rotyMat = mat3(
					 cos(yAngle), 0, -sin(yAngle),
					 0, 1, 0,
					 sin(yAngle), 0, cos(yAngle));
			   
			   mat3 rotMat3 = rotxMat * rotyMat;
			   mat3 r = rotMat3;
			   mat4 rotMat4 = mat4(
					 r[0][0],r[0][1],r[0][2],0,
					 r[1][0],r[1][1],r[1][2],0,
					 r[2][0],r[2][1],r[2][2],0,
					 0,0,0,1);
			   Texcoord    = gl_MultiTexCoord0.xy;
			   gl_Position = (gl_ModelViewProjectionMatrix * rotMat4 * gl_Vertex);     
			   fvNormal         = gl_NormalMatrix * rotMat3 * gl_Normal;   
			}";

		Shader shader;

		int displayList = -1;

		[Parameter] public Parser x = new Parser("0");
		[Parameter] public Parser y = new Parser("0");
		[Parameter] public Parser z = new Parser("0");

		[Parameter] public Texture baseMap;
		[Parameter] public Texture environmentMap;

		[Parameter] public float timer;

		public override void Initialize()
		{
			shader = new Shader ("bolmp");	
			shader.SetFragmentByString(fragmentShader);
			shader.SetVertexByString(vertexShader);
			shader.Build();
			// Draw calls made between NewList and EndList are recorded rather than run, so the
			// mesh is sent once.
			displayList = GL.GenLists(1);
			GL.NewList(displayList,ListMode.Compile);
			buildDisplayList();
			GL.EndList ();
		}

		public void Deinitialize()
		{
		}
		
		private void buildDisplayList() {
			GL.Color4(1.0f,1.0f,0.0f,0.5);
			GL.Begin (BeginMode.Triangles);
			GL.Color4(0.0f,1.0f,0.0f,0.5);
			// Length of a 2D array counts every element, so dividing by 3 gives the face count;
			// the stored indices are 1-based, hence the -1.
			for(int i=0; i < bolMpData.facesv.Length/3; i++) {
				int cnVertex0 = bolMpData.facesv[i, 0]-1;
				int cnVertex1 = bolMpData.facesv[i, 1]-1;
				int cnVertex2 = bolMpData.facesv[i, 2]-1;
				int tVertex0  = bolMpData.facest[i, 0]-1;
				int tVertex1  = bolMpData.facest[i, 1]-1;
				int tVertex2  = bolMpData.facest[i, 2]-1;
				GL.Normal3(bolMpData.normals[cnVertex0, 0], bolMpData.normals[cnVertex0, 1], bolMpData.normals[cnVertex0, 2]);
				GL.TexCoord2(bolMpData.texcoords[tVertex0, 0], bolMpData.texcoords[tVertex0, 1]);
				GL.Vertex3(bolMpData.vertices[cnVertex0, 0], bolMpData.vertices[cnVertex0, 1], bolMpData.vertices[cnVertex0, 2]);

				GL.Normal3(bolMpData.normals[cnVertex1, 0], bolMpData.normals[cnVertex1, 1], bolMpData.normals[cnVertex1, 2]);
				GL.TexCoord2(bolMpData.texcoords[tVertex1, 0], bolMpData.texcoords[tVertex1, 1]);
				GL.Vertex3(bolMpData.vertices[cnVertex1, 0], bolMpData.vertices[cnVertex1, 1], bolMpData.vertices[cnVertex1, 2]);

				GL.Normal3(bolMpData.normals[cnVertex2, 0], bolMpData.normals[cnVertex2, 1], bolMpData.normals[cnVertex2, 2]);
				GL.TexCoord2(bolMpData.texcoords[tVertex2, 0], bolMpData.texcoords[tVertex2, 1]);
				GL.Vertex3(bolMpData.vertices[cnVertex2, 0], bolMpData.vertices[cnVertex2, 1], bolMpData.vertices[cnVertex2, 2]);
			}
			GL.End ();
		}

		public override object Draw()
		{
			// Each expression gets the current timer as variable 0 before it is evaluated.
			x.SetVar(0, timer);
			y.SetVar(0, timer);
			z.SetVar(0, timer);

			shader.Bind();
			shader.SetUniform("x", (float)x.Calculate());
			shader.SetUniform("y", (float)y.Calculate());
			shader.SetUniform("z", (float)z.Calculate());
			// Sampler units must match the Bind units below.
			shader.SetUniform("environmentMap",0);
			shader.SetUniform("baseMap",1);
			
			GL.Enable (EnableCap.DepthTest);
			
			// PopMatrix restores the matrix replaced here, so later drawing is unaffected.
			GL.PushMatrix ();
			GL.LoadIdentity ();
			Glu.Perspective (260, 1.0, 0.01, 666);
			environmentMap.Bind(0);
			baseMap.Bind(1);
			
			GL.Translate(0, 0, -185.0f);
			GL.CallList (displayList);
			
			GL.PopMatrix ();
			Shader.UnBind();
			
			return 0;
		}
	}
}
