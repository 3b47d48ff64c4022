/*
 * Renders a full-screen quad through a shader program that is loaded from files and built in
 * Initialize, so Initialize has to run before Draw. Each frame, Draw feeds the timer into three
 * expression parameters and uses their results as texture-coordinate offsets. The colour texture
 * on unit 0 scrolls vertically by yofs, and the normal texture on unit 1 shifts by lXofs and
 * lYofs. Draw then clears the colour, depth and accumulation buffers and draws the quad.
 */
using OpenTK;
using Talnetec.Effects;
using Talnetec.Core;
using Talnetec;
using OpenTK.Platform;
using OpenTK.Input;
using OpenTK.Graphics;
using OpenTK.Math;

namespace Talnetec.Effects {
	public class Bump : Effect {
		private static string vertexShader = @"
			varying vec3 normalEyeSpace ;
			varying vec2 texCoord0;
			varying vec2 texCoord1;

			 
			void main() {
			   vec4 Position = gl_Vertex;
			   vec3 normal = gl_Normal.xyz;
				float timer = gl_ModelViewProjectionMatrix[0].x;
				float r = cos (timer*10.0+gl_Normal.x*5.0)*sin(timer*10.0+gl_Normal.y*5.0)*0.2+0.8;
			normal.x = r;

			   Position.x *= r;
			   Position.y *= r;
			   Position.z *= r;

			   gl_Position = gl_ModelViewProjectionMatrix * Position;
			   gl_Position.z -= 1.0;

			   normalEyeSpace = vec3(gl_ModelViewMatrix * vec4(gl_Normal,0.0));
			   texCoord0 = gl_MultiTexCoord0.st;
			   texCoord1 = gl_MultiTexCoord1.st;
			}
			";

		private static string fragmentShader = @"uniform sampler2D Texture0; 
			uniform sampler2D Texture1; 
			varying vec3 normalEyeSpace; 
			varying vec2 texCoord0; 
			varying vec2 texCoord1; 
			varying vec3 normal;


			 
			void main() {
			    
			   vec3 BumpNorm;
			   float scale = 1.0;
			   vec4 scale4 = vec4(scale,scale,scale,scale);
			   
			   BumpNorm.x = texCoord1.x + ((texture2D(Texture1, texCoord0.xy + vec2(-0.002,0)) - texture2D(Texture1, texCoord0.xy + vec2(0.002,0)))*scale4).x;
			   BumpNorm.y = texCoord1.y + ((texture2D(Texture1, texCoord0.xy + vec2(0,-0.002)) - texture2D(Texture1, texCoord0.xy + vec2(0,0.002)))*scale4).y;
			    
			   gl_FragColor = texture2D(Texture0, BumpNorm.xy);
			}";
		/// <summary>
		/// Stays null until Initialize builds it, so calling Draw first would fail at Bind.
		/// </summary>
		private Shader shader;

		/// <summary>
		/// Each expression starts as "0" and gets timer in variable slot 0 before it is evaluated
		/// in Draw.
		/// </summary>
		[Parameter]
		public Parser x = new Parser("0");

		[Parameter]
		public Parser y = new Parser("0");

		[Parameter]
		public Parser par_yofs = new Parser("0");


		/// <summary>
		/// These hold this frame's results of x and y, used as the unit 1 texture offset.
		/// </summary>
		private float lXofs;
		private float lYofs;
		/// <summary>
		/// This holds this frame's result of par_yofs, used as the vertical scroll of unit 0.
		/// </summary>
		private float yofs;
		
		[Parameter(Description="normal texture")]
		public Texture textureNormal;

		[Parameter(Description="environment texture")]
		public Texture textureEnvironment;

		[Parameter(Description="texture")]
		public Texture texture;

		[Parameter]
		public float timer;

		public override void Initialize() {
			
			shader = new Shader("blender");
			shader.SetVertex("data/pixelshaders/bump.vertex");
			shader.SetFragment("data/pixelshaders/bump.fragment");
			shader.Build();
		}

		public override object Draw() {
			// The variables must be set before Calculate, or the expressions would use the
			// previous frame's timer.
			x.SetVar(0, timer);
			y.SetVar(0, timer);
			par_yofs.SetVar(0, timer);
		
			lXofs = x.Calculate();
			lYofs = y.Calculate();
			yofs = par_yofs.Calculate();
			
			//Draw background
			OpenTK.Graphics.GL.PushMatrix();
			OpenTK.Graphics.GL.LoadIdentity();
			OpenTK.Graphics.GL.Translate(x.Calculate(), y.Calculate(), 0.0f);
			OpenTK.Graphics.GL.Clear(OpenTK.Graphics.ClearBufferMask.ColorBufferBit | OpenTK.Graphics.ClearBufferMask.DepthBufferBit | OpenTK.Graphics.ClearBufferMask.AccumBufferBit);
			
			shader.Bind();
			// This maps the sampler Texture0 to unit 0, which holds texture; Texture1 maps to unit
			// 1, which holds textureNormal.
			shader.SetUniform("Texture0", 0);
			texture.Bind(0);
			shader.SetUniform("Texture1", 1);
			textureNormal.Bind(1);
			OpenTK.Graphics.GL.MatrixMode(OpenTK.Graphics.MatrixMode.Modelview);
			OpenTK.Graphics.GL.LoadIdentity();
			OpenTK.Graphics.GL.Begin(OpenTK.Graphics.BeginMode.Quads);
			// The t coordinate is yofs + 1 at the bottom edge and yofs at the top, so the image is
			// flipped vertically. With yofs = 0.25, the bottom samples t = 1.25 and the top
			// samples t = 0.25.
			OpenTK.Graphics.GL.MultiTexCoord2(OpenTK.Graphics.TextureUnit.Texture0, 0.0f, yofs + 1.0f);
			OpenTK.Graphics.GL.MultiTexCoord2(OpenTK.Graphics.TextureUnit.Texture1, lXofs, lYofs + 1.0f);
			// The corners run from -1 to 1 under an identity modelview, so the quad covers the
			// whole view.
			OpenTK.Graphics.GL.Vertex2(-1, -1);
			OpenTK.Graphics.GL.MultiTexCoord2(OpenTK.Graphics.TextureUnit.Texture0, 1.0f, yofs +1.0f);
			OpenTK.Graphics.GL.MultiTexCoord2(OpenTK.Graphics.TextureUnit.Texture1, lXofs + 1.0f, lYofs + 1.0f);
			OpenTK.Graphics.GL.Vertex2(1, -1);
			OpenTK.Graphics.GL.MultiTexCoord2(OpenTK.Graphics.TextureUnit.Texture0, 1.0f, yofs);
			OpenTK.Graphics.GL.MultiTexCoord2(OpenTK.Graphics.TextureUnit.Texture1, lXofs + 1.0f, lYofs);
			OpenTK.Graphics.GL.Vertex2(1, 1);
			OpenTK.Graphics.GL.MultiTexCoord2(OpenTK.Graphics.TextureUnit.Texture0, 0.0f , yofs );
			OpenTK.Graphics.GL.MultiTexCoord2(OpenTK.Graphics.TextureUnit.Texture1, lXofs, lYofs);
			OpenTK.Graphics.GL.Vertex2(-1, 1);
			OpenTK.Graphics.GL.End();
			OpenTK.Graphics.GL.PopMatrix();
			// Unbinding the shader stops later draws from still using this program.
			Talnetec.Core.Shader.UnBind();
			return 0;
		}
	}
}
