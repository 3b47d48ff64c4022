using Talnetec.Core;
using OpenTK.Graphics;
using OpenTK;

namespace Talnetec.Effects
{
	/// <summary>
	/// Provides a fragment shader to make the input video frame gray.
	/// </summary>
	public class Colorfy : Effect
	{
		/// <summary>
		/// An input texture - the video frame.
		/// </summary>
		[Parameter]
		public Texture texture;
		
		/// <summary>
		/// A parser for the amount of red.
		/// </summary>
		[Parameter]
		public Parser red = new Parser("1");
		
		/// <summary>
		/// A parser for the amount of green.
		/// </summary>
		[Parameter]
		public Parser green = new Parser("0");
		
		/// <summary>
		/// A parser for the amount of blue.
		/// </summary>
		[Parameter]
		public Parser blue = new Parser("1");
		
		/// <summary>
		/// A parser for the amount of alpha.
		/// </summary>
		[Parameter]
		public Parser alpha = new Parser("1");
		
		/// <summary>
		/// The time in seconds from the start of the effect.
		/// </summary>
		[Parameter]
		public float timer;
		
		/// <summary>
		/// The fragment shader program.
		/// </summary>
		static string fragmentShaderProg = @"
			uniform sampler2D Texture0;
			uniform vec4 color;
			void main(void) {
				vec4 incolor = texture2D(Texture0, gl_TexCoord[0].xy);
				vec3 gray = vec3((incolor.r + incolor.g + incolor.b) / 3.0);
				gl_FragColor = color * vec4(gray, incolor.a);
			}
		";
		
		/// <summary>
		/// The vertex shader for the fragment shader.
		/// </summary>
		static string vertexShaderProg = @"
			void main(void) {
				gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
				gl_Position = sign( gl_Position );

				vec4 tc;
				tc.zw = vec2(0,0);
				tc.xy = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
				gl_TexCoord[0].xy = tc.xy;
			}
			";
		private Shader shader;
		
		#region implemented abstract members of Talnetec.Core.Effect
		
		/// <summary>
		/// Initialize the effect and compile the shader program.
		/// </summary>
		public override void Initialize ()
		{
			shader = ShaderManager.LoadShaderByString("Colorfy", vertexShaderProg, fragmentShaderProg);
		}

		/// <summary>
		/// Draw the effect.
		/// </summary>
		/// <remarks>
		/// Run the fragment shader program on the frame.
		/// </remarks>
		public override object Draw()
		{
			red.SetVar(0, timer);
			green.SetVar(0, timer);
			blue.SetVar(0, timer);
			alpha.SetVar(0, timer);
			
			shader.Bind();
			float[] faColor = new float[]{
				red.Calculate(),
				green.Calculate(),
				blue.Calculate(),
				alpha.Calculate()
			};

			shader.SetUniform("color", faColor);
			shader.SetUniform("Texture0", 0);
			texture.Bind(0);
			
			//DrawFrame
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(-1, -1);
			GL.Vertex2(1, -1);
			GL.Vertex2(1, 1);
			GL.Vertex2(-1, 1);
			GL.End();
			
			Shader.UnBind();
			return 0;
		}

		#endregion
	}
}
