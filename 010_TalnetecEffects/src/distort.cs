/*
 * Blurs and warps textureMap with a GPU shader on a full-screen quad. Initialize must run before
 * Draw so the shader exists. Each Draw passes timer into the three expressions as variable 0,
 * evaluates them, and sends the results to the shader as uniforms.
 */
using Talnetec.Core;
using System;
using System.Diagnostics;
using System.Xml.Serialization;

using OpenTK.Graphics;

namespace Talnetec.Effects
{
	public class Distort : Effect
	{
		Shader shader;

		/// <summary>
		/// Samples Texture0 at evenly spaced angles, blurPasses steps around a full turn. Each
		/// lookup is shifted by a colour read from Texture1 at a point blurRadius away, recentred
		/// on 0.5 and scaled by distortRadius. The sum is divided by blurPasses+1.
		/// </summary>
		String _fragmentShader = @"uniform sampler2D Texture0;
			uniform sampler2D Texture1;

			varying vec2 texCoord;
			uniform float blurRadius;
			uniform float distortRadius;
			uniform int blurPasses;


			void main(void)
			{
				vec4 c = vec4(0.0);
				for (float i = 0.0; i < 2.0*3.14; i += 2.0*3.14/float(blurPasses)) {
					c += texture2D( Texture0, 
							texCoord + 
							distortRadius*(0.5-vec2(texture2D( Texture1,   texCoord + 
										blurRadius*vec2(sin(i),cos(i))
										)))
							)   ;
				}
				gl_FragColor = c/float(blurPasses+1);
			}";

		/// <summary>
		/// sign snaps each vertex to ±1, and the result maps onto 0..1 texture coordinates, so
		/// corner (-1,-1) samples (0,0).
		/// </summary>
		String _vertexShader = @"varying vec2  texCoord;

			void main(void)
			{
				gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
				gl_Position = sign( gl_Position );

				texCoord = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );

			}";


		[Parameter]
		public float timer;
		[Parameter]
		public Texture textureMap;

		[Parameter]
		public Texture distortMap;

		[Parameter]
		public Parser passes = new Parser("7");
		[Parameter]
		public Parser radius = new Parser("0.5");
		[Parameter]
		public Parser distort = new Parser("0.5");

		public Distort ()
		{
			Debug.WriteLine("distort constructor called");
		}

		~Distort ()
		{
			Debug.WriteLine("deinit called");
		}

		public override void Initialize ()
		{
			shader = new Shader ("blender");
			shader.SetVertexByString (_vertexShader);
			shader.SetFragmentByString (_fragmentShader);
			shader.Build ();
		}

		public override Object Draw ()
		{
			passes.SetVar (0, timer);
			radius.SetVar (0, timer);
			distort.SetVar (0, timer);

			// The expression result is truncated toward zero, so "7.9" gives 7 passes.
			int passesV = (int)passes.Calculate();
			float radiusV = (float)radius.Calculate();
			float distortV = (float)distort.Calculate();

			shader.Bind ();
			{
				shader.SetUniform ("blurPasses",passesV);
				shader.SetUniform ("blurRadius",(float)radiusV);
				shader.SetUniform ("distortRadius",(float)distortV);

				// Pairs with PopMatrix below, so the host's matrix comes back after the identity
				// loads.
				GL.PushMatrix();
				GL.LoadIdentity();

				GL.Enable(EnableCap.Texture2D);
				shader.SetUniform ("Texture1", 1);
				distortMap.Bind (1);
				shader.SetUniform ("Texture0", 0);
				textureMap.Bind (0);

				GL.Enable( EnableCap.Texture2D );
				GL.MatrixMode( MatrixMode.Modelview );
				GL.LoadIdentity();
				GL.Begin( BeginMode.Quads );

				GL.Vertex2(-1,-1);
				GL.Vertex2(1,-1);
				GL.Vertex2(1,1);
				GL.Vertex2(-1,1);

				GL.End();

				GL.PopMatrix();

			}
			Shader.UnBind ();
			return 0;
		}
	}



}
