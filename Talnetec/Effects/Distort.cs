/*
 * Draws a full-screen quad that samples textureMap at coordinates pushed around by distortMap: for
 * each of blurPasses angles, the shader reads distortMap on a circle of radius blurRadius, turns
 * that colour into an offset of distortRadius times (0.5 minus its red and green), and averages
 * the resulting samples. Draw binds distortMap to unit 1 and textureMap to unit 0, so both Texture
 * parameters must be set before Draw runs.
 */
using System.ComponentModel;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class Distort : Effect
	{
		Shader shader;
		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("distort", ShaderManager.VertexShaderScreenAlignedQuad, fragmentShaderString);
		}
		string fragmentShaderString =
		@"uniform sampler2D Texture0;
			uniform sampler2D Texture1;

			uniform float blurRadius;
			uniform float distortRadius;
			uniform int blurPasses;


			void main(void)
			{
				vec2 texCoord =  gl_TexCoord[0].xy;
				vec4 c = vec4(0);
				for (float i = 0.0; i <= 2.0*3.14; i += 2.0*3.14/float(blurPasses)) {
					c += texture2D( Texture0, 
							texCoord + 
							distortRadius*(0.5-vec2(texture2D( Texture1,   texCoord + 
										blurRadius*vec2(sin(i),cos(i))
										)))
							)   ;
				}
				gl_FragColor = c/(float(blurPasses)+1.0);
			}";


		Parser m_passes= new Parser("7");
		[Parameter]
		[DefaultValue(typeof(Parser), "7")]
		public Parser passes
		{
			get { return m_passes; }
			set { m_passes = value; }
		}

		Parser m_radius = new Parser("0.5");
		[Parameter]
		[DefaultValue(typeof(Parser), "0.5")]
		public Parser radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		Parser m_distort= new Parser("0.5");
		[Parameter]
		[DefaultValue(typeof(Parser), "0.5")]
		public Parser distort
		{
			get { return m_distort; }
			set { m_distort = value; }
		}

		Texture m_textureMap = null;
		[Parameter]
		public Texture textureMap
		{
			get { return m_textureMap; }
			set { m_textureMap = value; }
		}

		Texture m_distortMap = null;
		[Parameter]
		public Texture distortMap
		{
			get { return m_distortMap; }
			set { m_distortMap = value; }
		}



		public override object Draw()
		{
			setBlend();
			// Each Parser gets T (index 0 in ParserVariables) set to Timer before it is evaluated.
			m_passes.SetVar(0, Timer);
			m_radius.SetVar(0, Timer);
			m_distort.SetVar(0, Timer);
			
			shader.Bind();
			// The float result is truncated, so 7.9 becomes 7, setting the shader's angle step to
			// 2·3.14/7.
			shader.SetUniform("blurPasses", (int)m_passes.Get(Timer));
			shader.SetUniform("blurRadius", m_radius.Get(Timer));
			shader.SetUniform("distortRadius", m_distort.Get(Timer));
			
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Enable(EnableCap.Texture2D);			
			shader.SetUniform("Texture0", 0);
			shader.SetUniform("Texture1", 1);
			// This order leaves texture unit 0 active once both are bound.
			m_distortMap.Bind(1);
			m_textureMap.Bind(0);
			
			GL.Enable(EnableCap.Texture2D);
			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();
			// Corners at ±1 with the modelview reset, for the screen-aligned-quad vertex shader.
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(-1, -1);
			GL.Vertex2(1, -1);
			GL.Vertex2(1, 1);
			GL.Vertex2(-1, 1);
			GL.End();
			GL.PopMatrix();
			

			Shader.UnBind();

			return 0;
		}
	}
}
