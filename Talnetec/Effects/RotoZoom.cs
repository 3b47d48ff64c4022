/*
 * Draws one texture over a full-screen quad through a fragment shader that samples it at shifted,
 * rotated and scaled coordinates. Six Parser fields hold the motion expressions; on each Draw each
 * one gets the effect's Timer as variable 0, is evaluated, and its value is sent to the shader as
 * a uniform of the same name. Initialize must run before Draw, because it builds the shader that
 * Draw binds, and texture must be set, because Draw binds it with no null check.
 */
using System.Drawing.Imaging;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using System.ComponentModel;

namespace Talnetec.Effects
{
	public class RotoZoom : Effect
	{
		private Texture m_texture;
		private Shader shader;

		Parser m_angle = new Parser("6");
		Parser m_centerx = new Parser("0.5");
		Parser m_centery = new Parser("0.5");
		Parser m_posx = new Parser("0");
		Parser m_posy = new Parser("0");
		Parser m_zoom = new Parser("2.6");

		[Parameter]
		[DefaultValue(typeof(Parser), "6")]
		public Parser angle {
			get {
				return this.m_angle;
			}
			set {
				this.m_angle = value;
			}
		}

		[Parameter]
		[DefaultValue(typeof(Parser), "0.5")]
		public Parser centerx {
			get {
				return this.m_centerx;
			}
			set {
				this.m_centerx = value;
			}
		}

		[Parameter]
		[DefaultValue(typeof(Parser), "0.5")]
		public Parser centery {
			get {
				return this.m_centery;
			}
			set {
				this.m_centery = value;
			}
		}

		[Parameter]
		[DefaultValue(typeof(Parser), "0")]
		public Parser posx {
			get {
				return this.m_posx;
			}
			set {
				this.m_posx = value;
			}
		}

		[Parameter]
		[DefaultValue(typeof(Parser), "0")]
		public Parser posy {
			get {
				return this.m_posy;
			}
			set {
				this.m_posy = value;
			}
		}

		[Parameter]
		[DefaultValue(typeof(Parser), "2.6")]
		public Parser zoom {
			get {
				return this.m_zoom;
			}
			set {
				this.m_zoom = value;
			}
		}

		[Parameter]
		public Texture texture {
			get {
				return this.m_texture;
			}
			set {
				this.m_texture = value;
			}
		}

		public RotoZoom()
		{

		}

		/// <summary>
		/// Each fragment first offsets its coordinate by (posx, posy), then rotates it by angle
		/// radians about (centerx, centery) and multiplies its distance from that centre by zoom.
		/// For example, with angle 0, zoom 2 and centre 0.5, u = 0.75 samples at 0.5 + 0.25 * 2 =
		/// 1.0, so a larger zoom samples a wider area and the image looks smaller.
		/// </summary>
		static string fragmentShaderProg = @"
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

		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("RotoZoom", ShaderManager.VertexShaderScreenAlignedQuad, fragmentShaderProg);
		}

		public override object Draw()
		{
			setBlend();
			// Variable 0 of every expression is set to the current time before it is evaluated, so
			// an expression can animate with Timer.
			m_posx.SetVar(0, Timer);
			m_posy.SetVar(0, Timer);
			m_centerx.SetVar(0, Timer);
			m_centery.SetVar(0, Timer);
			m_zoom.SetVar(0, Timer);
			m_angle.SetVar(0, Timer);

			shader.Bind();
			shader.SetUniform("angle", m_angle.Get(Timer));
			shader.SetUniform("centerx", m_centerx.Get(Timer));
			shader.SetUniform("centery", m_centery.Get(Timer));
			shader.SetUniform("posx", m_posx.Get(Timer));
			shader.SetUniform("posy", m_posy.Get(Timer));
			shader.SetUniform("zoom", m_zoom.Get(Timer));
			// The sampler reads unit 0, which is the unit m_texture is bound to on the next line.
			shader.SetUniform("Texture0", 0);
			m_texture.Bind(0);
			// No texture coordinates are given here, so the gl_TexCoord[0] that the fragment
			// shader reads comes from the shared vertex program.
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(-1, -1);
			GL.Vertex2( 1, -1);
			GL.Vertex2( 1,  1);
			GL.Vertex2(-1,  1);
			GL.End();
			Shader.UnBind();


			return 0;
		}
	}
}
