/*
 * Tints a texture. Draw evaluates four time-driven expressions into an RGBA color, and the shader
 * compiled by Initialize turns each texel gray and multiplies it by that color.
 */
using System.ComponentModel;

using OpenTK.Graphics.OpenGL;

using Talnetec.Core;

namespace Talnetec.Effects
{
	public class Colorfy : Effect
	{
		/// <summary>
		/// Gray is the plain average of the three channels, so (0.9,0.3,0.6,1) gives 0.6. With the
		/// default color (1,0,1,1), that texel becomes (0.6,0,0.6,1).
		/// </summary>
		private static string fragmentShaderProg = @"
			uniform sampler2D Texture0;
			uniform vec4 color;
			void main(void) {
				vec4 incolor = texture2D(Texture0, gl_TexCoord[0].xy);
				vec3 gray = vec3((incolor.r + incolor.g + incolor.b) / 3.0);
				gl_FragColor = color * vec4(gray, incolor.a);
			}
		";

		private Shader shader;

		[Parameter]
		[DefaultValue( typeof(Parser), "1" )]
		public Parser red { get; set; } = new Parser("1");
		[Parameter]
		[DefaultValue(typeof(Parser), "0")]
		public Parser green { get; set; } = new Parser("0");
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		public Parser blue { get; set; } = new Parser("1");
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		public Parser alpha { get; set; } = new Parser("1");

		[Parameter]
		public Texture texture
		{
			get { return m_texture; }
			set { m_texture = value; }
		}
		private Texture m_texture;


		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("Colorfy", ShaderManager.VertexShaderScreenAlignedQuad, fragmentShaderProg);
		}

		public override object Draw()
		{
			setBlend();
			// The timer is stored as variable 0 of each expression before the Get calls below use
			// it.
			red.SetVar(0, Timer);
			green.SetVar(0, Timer);
			blue.SetVar(0, Timer);
			alpha.SetVar(0, Timer);
			shader.Bind();
			shader.SetUniform("color", new float[] { red.Get(Timer), green.Get(Timer), blue.Get(Timer), alpha.Get(Timer) });
			// The sampler reads from texture unit 0.
			shader.SetUniform("Texture0", 0);
			Util.DrawQuad(m_texture);
			Shader.UnBind();
			return 0;
		}
	}
}
