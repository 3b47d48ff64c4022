/*
 * Renders a multi-line string as a textured quad. Every instance shares one generated 1920x500
 * texture and redraws its text into it with the chosen font and alignment on each Draw. A UV
 * window of that texture is then mapped onto a quad that is placed, rotated, scaled and coloured
 * by expression parameters evaluated at Timer.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using Talnetec.Core.Wot;

namespace Talnetec.Effects
{
	public class Text2 : Effect
	{
		Font font = new System.Drawing.Font("Comic Sans MS", 150, FontStyle.Bold);

		System.Drawing.Color m_color = System.Drawing.Color.White;
		[Description("Format: \"237, 80, 237, 255\" or system defined name.")]
		[Parameter]
		[DefaultValue(typeof(Color), "White")]
		public Color Color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		ParserVector2 size = new ParserVector2("1;1");
		[Parameter]
		[DefaultValue(typeof(ParserVector2), "1;1")]
		public ParserVector2 Size
		{
			get { return this.size; }
			set { this.size = value; }
		}
		
		// Position & Scale
		ParserVector2 pos = new ParserVector2("0;0");
		[Parameter]
		[DefaultValue(typeof(ParserVector2), "0;0")]
		public ParserVector2 Pos
		{
			get { return this.pos; }
			set { this.pos = value; }
		}

		// Texture mapping
		ParserVector2 uv = new ParserVector2("0;0");
		[Parameter]
		[DefaultValue(typeof(ParserVector2), "0;0")]
		public ParserVector2 UV
		{
			get { return this.uv; }
			set { this.uv = value; }
		}

		ParserVector2 uvSize = new ParserVector2("1;1");
		[Parameter]
		[DefaultValue(typeof(ParserVector2), "1;1")]
		public ParserVector2 UVSize
		{
			get { return this.uvSize; }
			set { this.uvSize = value; }
		}

		Parser m_rotateX = new Parser("0");
		[Parameter]
		[DefaultValue(typeof(Parser), "0")]
		public Parser rotateX
		{
			get { return m_rotateX; }
			set { m_rotateX = value; }
		}
		Parser m_rotateY = new Parser("0");
		[Parameter]
		[DefaultValue(typeof(Parser), "0")]
		public Parser rotateY
		{
			get { return m_rotateY; }
			set { m_rotateY = value; }
		}

		Parser m_rotateZ = new Parser("0");
		[Parameter]
		[DefaultValue(typeof(Parser), "0")]
		public Parser rotateZ
		{
			get { return m_rotateZ; }
			set { m_rotateZ = value; }
		}

		Parser m_alpha = new Parser("1");
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		[Description("Overrides the alpha from Color property")]
		public Parser alpha
		{
			get { return m_alpha; }
			set { m_alpha = value; }
		}
		
		private string align;
		[Parameter]
		[System.ComponentModel.DefaultValue(typeof(string), "left")]
		public string Align
		{
			get
			{
				return this.align;
			}
			set
			{
				this.align = value;
			}
		}
		
		private string text;
		[Parameter]
		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		public string TheText
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}
		[Parameter]
		public System.Drawing.Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		/// <summary>
		/// Created by the first constructor and registered in the texture manager under a fixed
		/// key; all Text2 instances write to this one texture in turn.
		/// </summary>
		static TextureText2 m_texture = null;		
		public Text2()
		{
			if (m_texture == null)
			{
				TextureText2 tex = new TextureText2(1920, 500);
				tex.Key = "GENERATED_text2";
				Manager<Texture>.Add(tex.Key, tex);
				m_texture = tex;
			}
		}

		public override void Initialize()
		{
		}

		public override object Draw()
		{
			// Only the alpha and rotation expressions get Timer set as variable 0; Pos, Size and
			// UV are just evaluated with Get(Timer).
			m_alpha.SetVar(0, Timer);
			m_rotateX.SetVar(0, Timer);
			m_rotateY.SetVar(0, Timer);
			m_rotateZ.SetVar(0, Timer);

			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Translate(pos.Get(Timer).X, pos.Get(Timer).Y, 0f);
			// Angles are in degrees. Because the translate comes first and the scale last,
			// vertices are scaled, then rotated about Z, Y and X, then moved to Pos.
			GL.Rotate(m_rotateX.Get(Timer), 1f, 0f, 0f);
			GL.Rotate(m_rotateY.Get(Timer), 0f, 1f, 0f);
			GL.Rotate(m_rotateZ.Get(Timer), 0f, 0f, 1f);
			
			GL.Scale(size.Get(Timer).X, size.Get(Timer).Y, 1f);

			setBlend();
			GL.Disable(EnableCap.DepthTest);
			// The alpha expression replaces Color's alpha whenever it is set; Color.A is used only
			// when it is null.
			if (m_alpha != null)
				GL.Color4(Color.R / 255f, Color.G / 255f, Color.B / 255f, m_alpha.Get(Timer));
			else
				GL.Color4(Color.R / 255f, Color.G / 255f, Color.B / 255f, Color.A / 255f);

			// UV Mapping
			double u = UV.Get(Timer).X;
			double v = UV.Get(Timer).Y;
			double sizeU = uvSize.Get(Timer).X;
			double sizeV = uvSize.Get(Timer).Y;
			
			// This has to run every frame before the quad is drawn, because the shared texture may
			// still hold another instance's text.
			m_texture.FillTexture(this.text, this.font, this.align);

			GL.Enable(EnableCap.Texture2D);
			GL.Begin(BeginMode.Quads);
			// The top edge gets v and the bottom edge gets v plus sizeV, so the default UV of 0;0
			// and UVSize of 1;1 stretch the whole texture over the quad.
			GL.TexCoord2(u, v);						GL.Vertex2(-1, 1);
			GL.TexCoord2(sizeU + u, v);				GL.Vertex2(1, 1);
			GL.TexCoord2(sizeU + u, sizeV + v);		GL.Vertex2(1, -1);
			GL.TexCoord2(u, sizeV + v);				GL.Vertex2(-1, -1);
			GL.End();

			GL.PopMatrix();
			return 0;
		}
	}
}
