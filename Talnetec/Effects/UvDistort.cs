/*
 * Draws a full-screen quad that shows one texture displaced per pixel by a second texture. The
 * vertex shader maps the quad's -1..1 corners to 0..1 texture coordinates and adds the animated
 * texoffs. The fragment shader reads the red and green channels of Texture1 at that coordinate,
 * scales them by distance and samples Texture0 at the shifted spot. For example, rg (0.5, 0.2)
 * with distance 0.1 moves the lookup by (0.05, 0.02). Initialize must run before Draw, because it
 * creates the shader.
 */
using System.ComponentModel;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class UvDistort : Effect
	{
		private Texture m_texture;
		
		[Parameter]
		public Texture texture
		{
			get { return m_texture; }
			set { m_texture = value; }
		}
		
		private Texture m_redgreen;
		
		[Parameter]
		public Texture redgreen
		{
			get { return m_redgreen; }
			set { m_redgreen = value; }
		}
		
		private Parser uoffs = new Parser("0");
		
		[Parameter, DefaultValue(typeof(Parser), "0")]
		public Parser Uoffs
		{
			get { return uoffs; }
			set { uoffs = value; }
		}
		
		private Parser voffs = new Parser("0");
		
		[Parameter, DefaultValue(typeof(Parser), "0")]
		public Parser Voffs
		{
			get { return voffs; }
			set { voffs = value; }
		}

		private Parser distance = new Parser("0.1");
		
		[Parameter, DefaultValue(typeof(Parser), "0.1")]
		public Parser Distance
		{
			get { return distance; }
			set { distance = value; }
		}

		private static string fragmentShaderProg = @"
			uniform sampler2D Texture0;
			uniform sampler2D Texture1;
			uniform float distance;
			void main(void)	{
				vec2 tc = gl_TexCoord[0].xy;
				vec2 offs = texture2D(Texture1, tc).rg;
				tc += offs * distance; 
				gl_FragColor = texture2D(Texture0, tc);
			}
		";
		
		static private string vertexShaderProg = @"
			uniform vec2 texoffs;
			void main(void) {
				gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
				gl_Position = sign( gl_Position );

				vec4 tc;
				tc.zw = vec2(0,0);
				tc.xy = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
				gl_TexCoord[0].xy = tc.xy + texoffs;
			}
			";
		
		public UvDistort()
		{ }

		private Shader shader;
		
		public override void Initialize()
		{
			// The shader is built here, once, and Draw uses it on every frame.
			shader = ShaderManager.LoadShaderByString("UvDistort", vertexShaderProg, fragmentShaderProg);
		}
		
		public override object Draw()
		{
			//Blend
			setBlend();
			
			// SET SHADER PARAMS
			shader.Bind();
			// Each sampler uniform is set to the unit index its texture is bound to: 0 for the
			// image and 1 for the offset map.
			shader.SetUniform("Texture0", 0);
			m_texture.Bind(0);
			shader.SetUniform("Texture1", 1);
			m_redgreen.Bind(1);
			// The offsets and distance are re-evaluated from the timer on every frame.
			shader.SetUniform("texoffs", new Vector2(uoffs.Get(Timer), voffs.Get(Timer)));
			shader.SetUniform("distance", distance.Get(Timer));
			
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(-1, -1);
			GL.Vertex2(1, -1);
			GL.Vertex2(1, 1);
			GL.Vertex2(-1, 1);
			GL.End();
			Shader.UnBind();

			return 0;
		}
	}
}
