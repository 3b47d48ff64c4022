/*
 * Draws a quad covering clip space whose pixels sample a texture through a rotate-and-scale
 * transform done in the fragment shader. On each Draw, every expression parameter gets the timer
 * as variable 0 and is evaluated, and the result is sent as the matching uniform. Initialize must
 * run before Draw so the shader exists.
 */
using Talnetec.Core;

using OpenTK.Graphics;

namespace Talnetec.Effects
{	
	public class RotoZoom : Effect
	{
		/// <summary>
		/// The shader passes this value straight to sin and cos, so it is read as radians.
		/// </summary>
		private Parser m_angle = new Parser("6");
		private Parser m_centerx = new Parser("0.5");
		private Parser m_centery = new Parser("0.5");
		private Parser m_posx = new Parser("0");
		private Parser m_posy = new Parser("0");
		private Parser m_zoom = new Parser("2.6");
		private Texture m_texture;
		private float m_timer = 0;
		
		[Parameter] public Parser angle {get{return m_angle;} set{m_angle = value;}}
		[Parameter] public Parser centerx {get{return m_centerx;} set{m_centerx = value;}}
		[Parameter] public Parser centery {get{return m_centery;} set{m_centery = value;}}
		[Parameter] public Parser posx {get{return m_posx;} set{m_posx = value;}}
		[Parameter] public Parser posy {get{return m_posy;} set{m_posy = value;}}
		[Parameter] public Parser zoom {get{return m_zoom;} set{m_zoom = value;}}
		[Parameter] public Texture texture {get{return m_texture;} set{m_texture = value;}}

		public float timer { get{return m_timer;} set{m_timer = value;} }
		
		/// <summary>
		/// Shifts the coordinate by posx/posy, then rotates by angle and scales by zoom around
		/// (centerx, centery). For example, with zoom 2, angle 0, centerx 0.5 and u 0.75, tc.x is
		/// 0.5 + 0.25 * 2 = 1.0.
		/// </summary>
		private static string fragmentShaderProg=@"
			uniform sampler2D Texture0;
			uniform float posx;
			uniform float posy;
			uniform float zoom;
			uniform float angle;
			uniform float centerx;
			uniform float centery;
			void main(void) {
				float u = posx+gl_TexCoord[0].x;
				float v = posy+gl_TexCoord[0].y;
				float s = sin(angle)*zoom;
				float c = cos(angle)*zoom;
				vec2 tc = vec2(centerx + (u - centerx) * c + (v - centery) * s, centery + (v - centery) * c - (u - centerx) * s);
				gl_FragColor = texture2D(Texture0, tc);
			}
		";

		/// <summary>
		/// sign() snaps each vertex to ±1, and the texture coordinate maps -1..1 to 0..1 before
		/// going through texture matrix 0.
		/// </summary>
		private static string vertexShaderProg=@"
			void main(void) {
				gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
				gl_Position = sign( gl_Position );

				vec4 tc;
				tc.zw = vec2(0,0);
				tc.xy = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
				tc = gl_TextureMatrix[0] * tc;
				gl_TexCoord[0].xy = tc.xy;
			}
			";

		private Shader shader;

		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("RotoZoom", vertexShaderProg, fragmentShaderProg);
		}

		public override object Draw()
		{
			// The timer is loaded as variable 0 of each expression before any Calculate call below
			// reads it.
			m_posx.SetVar(0, m_timer);
			m_posy.SetVar(0, m_timer);
			m_centerx.SetVar(0, m_timer);
			m_centery.SetVar(0, m_timer);
			m_zoom.SetVar(0, m_timer);
			m_angle.SetVar(0, m_timer);
			
           	shader.Bind();
            shader.SetUniform("angle", m_angle.Calculate());
            shader.SetUniform("centerx", m_centerx.Calculate());
            shader.SetUniform("centery", m_centery.Calculate());
            shader.SetUniform("posx", m_posx.Calculate());
            shader.SetUniform("posy", m_posy.Calculate());
            shader.SetUniform("zoom", m_zoom.Calculate());
            // Sampler unit 0 matches the unit the texture is bound to on the next line.
            shader.SetUniform("Texture0", 0);
            m_texture.Bind(0);
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(-1, -1);
			GL.Vertex2(1, -1);
			GL.Vertex2(1,1);
			GL.Vertex2(-1,1);
			GL.End();
			Shader.UnBind();
			// The returned object carries no result.
			return 0;
		}
	}
}
