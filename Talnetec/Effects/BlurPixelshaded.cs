/*
 * Blurs a texture on screen by running it through three ping-pong passes of a 16-tap averaging
 * shader across two shared 512×512 framebuffers, then drawing the result as a screen-aligned quad.
 * With highlightOn set, a threshold pass first keeps only the part of each channel above the sub
 * values, scaled by the mul values, so only bright areas are blurred; the blur is then blended
 * over the unblurred source. Initialize must run before Draw, because it creates the framebuffers
 * and the three shaders that Draw binds. DontBlur skips all of this and draws the texture
 * directly.
 */
#region

using Talnetec.Core;
using OpenTK.Graphics.OpenGL;
using Effect = Talnetec.Core.Effect;
using Parser = Talnetec.Core.Parser;
using Shader = Talnetec.Core.Shader;
using Texture = Talnetec.Core.Texture;
using TextureFramebuffer = Talnetec.Core.TextureFramebuffer;

#endregion

namespace Talnetec.Effects {
  public class BlurPixelshaded : Effect {
    #region Members

    /// <summary>
    /// Averages 16 samples taken at fixed offsets around each pixel, with each offset scaled by
    /// bf*scale. For example, with bf 0.003 and scale 8, a unit offset moves 0.024 in texture
    /// coordinates.
    /// </summary>
    private static string fragmentShader =
      @"
			uniform sampler2D T0;
			uniform float bf;
			uniform float scale;
			void main(void) {
				vec2 kernel[16];
				kernel[0] = vec2( -0.627955, -0.192227 );
				kernel[1] = vec2( -0.102321, -0.052551 );
				kernel[2] = vec2( 0.031971, -0.833506 );
				kernel[3] = vec2( 0.964006, 0.939178 );
				kernel[4] = vec2( -0.532050, 0.780129 );
				kernel[5] = vec2( 0.752531, -0.377451 );
				kernel[6] = vec2( 0.694767, 0.337059 );
				kernel[7] = vec2( 0.244456, 0.581036 );
				kernel[8] = vec2( 0.615339, -0.863584 );
				kernel[9] = vec2( -0.950707, -0.674839 );
				kernel[10] = vec2( -0.935346, 0.447946 );
				kernel[11] = vec2( -0.444211, -0.732845 );
				kernel[12] = vec2( 0.401385, -0.044408 );
				kernel[13] = vec2( -0.997905, 0.940210 );
				kernel[14] = vec2( -0.042914, 0.994714 );
				kernel[15] = vec2( -0.462629, 0.301998 );
				vec2 uv = gl_TexCoord[0].xy;
				vec4 color = vec4(0);

				for (int i = 0; i < 16; i++) {
				  color += texture2D(T0, uv+(kernel[i]*vec2(bf*scale)));
				}

				color /= vec4(16);

				gl_FragColor = color;
			} ";

    /// <summary>
    /// Keeps only the amount by which each channel exceeds color, multiplies it by mul and clamps
    /// at zero. With the defaults, a channel of 1.0 gives (1.0-0.8)*4.1 = 0.82, and any channel at
    /// or below 0.8 gives 0.
    /// </summary>
    private static string highlightsFrag =
      @"
			uniform sampler2D Texture0;
			uniform vec4 color;
			uniform vec4 mul;

			void main(void)
			{
				vec4 c = texture2D(Texture0, gl_TexCoord[0].xy);
				gl_FragColor = max(vec4(0), (c-color)*mul);
			}";

    /// <summary>
    /// Pass-through shader that draws a texture unchanged, used for the bypass path and for
    /// compositing the final blur.
    /// </summary>
    private static string simpleFrag =
      @"
			uniform sampler2D Texture0;
			void main(void)
			{
				gl_FragColor = texture2D(Texture0, gl_TexCoord[0].xy);
			}";
    private bool dontBlur = false;

    private Texture m_texture;

    /// <summary>
    /// Blur spread, evaluated against Timer each frame and passed to the shader as bf; larger
    /// values spread the samples further apart.
    /// </summary>
    private Parser m_radius = new Parser("0.003*t");
    private Parser m_mulR = new Parser("4.1");
    private Parser m_mulG = new Parser("4.1");
    private Parser m_mulB = new Parser("4.1");
    private Parser m_mulA = new Parser("4.1");
    private Parser m_subR = new Parser("0.8");
    private Parser m_subG = new Parser("0.8");
    private Parser m_subB = new Parser("0.8");
    private Parser m_subA = new Parser("0.8");
    /// <summary>
    /// Nonzero enables the threshold pass and the composite over the source; zero blurs the whole
    /// texture and draws only the blur.
    /// </summary>
    private int m_highlightOn = 0;
    /// <summary>
    /// Static, so every instance shares the same pair of targets. They are created only by the
    /// first Initialize and reused afterwards. Clamping to edge makes offset samples near the
    /// borders repeat the edge texels instead of wrapping around.
    /// </summary>
    private static TextureFramebuffer renderBuffer;
    private static TextureFramebuffer renderBuffer2;

    private Shader shader;
    private Shader hlShader;
    private Shader addShader;

    private BlendType blurBlendType = BlendType.OneOne;

    #endregion

    #region Constructors and Destructors

    public BlurPixelshaded() {
    }

    #endregion

    #region Public Methods

    [Parameter()]
    public bool DontBlur {
      get { return dontBlur; }
      set {
        dontBlur = value;
      }
    }

    [Parameter()]
    [System.ComponentModel.DefaultValue(typeof(Parser), "0.003*t")]
    public Parser radius {
      get { return m_radius; }
      set {
        m_radius = value;
      }
    }

    [Parameter()]
    public Texture texture {
      get { return m_texture; }
      set {
        m_texture = value;
      }
    }

    [System.ComponentModel.DefaultValue(typeof(Parser), "4.1")]
    [Parameter()]
    public Parser mulR {
      get { return m_mulR; }
      set {
        m_mulR = value;
      }
    }

    [Parameter()]
    [System.ComponentModel.DefaultValue(typeof(Parser), "4.1")]
    public Parser mulG {
      get { return m_mulG; }
      set {
        m_mulG = value;
      }
    }

    [System.ComponentModel.DefaultValue(typeof(Parser), "4.1")]
    [Parameter()]
    public Parser mulB {
      get { return m_mulB; }
      set {
        m_mulB = value;
      }
    }

    [Parameter()]
    [System.ComponentModel.DefaultValue(typeof(Parser), "4.1")]
    public Parser mulA {
      get { return m_mulA; }
      set {
        m_mulA = value;
      }
    }

    [System.ComponentModel.DefaultValue(typeof(Parser), "0.8")]
    [Parameter()]
    public Parser subR {
      get { return m_subR; }
      set {
        m_subR = value;
      }
    }

    [Parameter()]
    [System.ComponentModel.DefaultValue(typeof(Parser), "0.8")]
    public Parser subG {
      get { return m_subG; }
      set {
        m_subG = value;
      }
    }

    [System.ComponentModel.DefaultValue(typeof(Parser), "0.8")]
    [Parameter()]
    public Parser subB {
      get { return m_subB; }
      set {
        m_subB = value;
      }
    }

    [System.ComponentModel.DefaultValue(typeof(Parser), "0.8")]
    [Parameter()]
    public Parser subA {
      get { return m_subA; }
      set {
        m_subA = value;
      }
    }

    [System.ComponentModel.DefaultValue(0)]
    [Parameter()]
    public int highlightOn {
      get { return m_highlightOn; }
      set {
        m_highlightOn = value;
      }
    }

    [System.ComponentModel.Description("Blend mode used when to draw the blurred image (only used when highlight on).")]
    [Parameter()]
    [System.ComponentModel.DefaultValue(BlendType.OneOne)]
    public BlendType BlurBlendType {
      get { return blurBlendType; }
      set {
        blurBlendType = value;
      }
    }

    #region IEffect Members

    /// <summary>
    /// Shaders are loaded on every call, while the framebuffers are created only once.
    /// </summary>
    public override void Initialize() {

      if (renderBuffer == null) {
        renderBuffer = TextureManager.NewTextureFramebuffer(512, 512);
        renderBuffer.ClampS = TextureWrapMode.ClampToEdge;
        renderBuffer.ClampT = TextureWrapMode.ClampToEdge;
      }


      if (renderBuffer2 == null) {
        renderBuffer2 = TextureManager.NewTextureFramebuffer(512, 512);
        renderBuffer2.ClampS = TextureWrapMode.ClampToEdge;
        renderBuffer2.ClampT = TextureWrapMode.ClampToEdge;
      }

      shader = ShaderManager.LoadShaderByString("BlurPixelshaded", ShaderManager.VertexShaderScreenAlignedQuad,
        fragmentShader);
      hlShader = ShaderManager.LoadShaderByString("BlurPixelshaded_hl",
        ShaderManager.VertexShaderScreenAlignedQuad, highlightsFrag);
      addShader = ShaderManager.LoadShaderByString("BlurPixelshaded_add",
        ShaderManager.VertexShaderScreenAlignedQuad, simpleFrag);

    }

    /// <summary>
    /// Always returns 0. Draws under an identity modelview that is pushed here and popped at the
    /// end, and leaves no shader bound.
    /// </summary>
    public override object Draw() {

      // The radius is evaluated at the current Timer here; the value actually passed to the shader
      // comes from a second Get call further down.
      m_radius.SetVar(0, Timer);
      float radiusValue = m_radius.Get(Timer);

      GL.PushMatrix();
      GL.LoadIdentity();

      Texture workTexture = m_texture;

      if (dontBlur) {

        addShader.Bind();
        addShader.SetUniform("Texture0", 0);

        setBlend();
        Util.DrawQuad(workTexture);

      } else {

        int restoreFramebuffer;
        // The current framebuffer and viewport are saved because the blur passes render into the
        // 512×512 targets. Both are restored before the final composite, so the composite lands in
        // whatever target the caller had bound.
        GL.GetInteger(GetPName.FramebufferBinding, out restoreFramebuffer);

        GL.PushAttrib(AttribMask.ViewportBit);

        GL.Viewport(0, 0, renderBuffer.Width, renderBuffer.Height);

        if (m_highlightOn != 0) {

          m_texture.Bind(0);

          hlShader.Bind();

          float[] mul = new float[4];
          float[] color = new float[4];

          mul[0] = m_mulR.Get(Timer);
          mul[1] = m_mulG.Get(Timer);
          mul[2] = m_mulB.Get(Timer);
          mul[3] = m_mulA.Get(Timer);

          color[0] = m_subR.Get(Timer);
          color[1] = m_subG.Get(Timer);
          color[2] = m_subB.Get(Timer);
          color[3] = m_subA.Get(Timer);

          hlShader.SetUniform("mul", mul);
          hlShader.SetUniform("color", color);
          hlShader.SetUniform("Texture0", 0);

          // The thresholded image goes into renderBuffer2, which the first blur pass reads before
          // the second pass overwrites it.
          renderBuffer2.BindFBO();
          Util.DrawQuad(m_texture);

          workTexture = renderBuffer2;
        }

        // Three passes with scale 8, 4 and 1 alternate between the two targets: the source goes to
        // renderBuffer, renderBuffer goes to renderBuffer2, and renderBuffer2 goes back to
        // renderBuffer. The finished blur therefore always ends up in renderBuffer, and each finer
        // pass smooths the wider one before it.
        shader.Bind();
        shader.SetUniform("bf", m_radius.Get(Timer));
        shader.SetUniform("T0", 0);
        shader.SetUniform("scale", 8.0f);
        renderBuffer.BindFBO();
        Util.DrawQuad(workTexture);

        shader.SetUniform("scale", 4.0f);
        renderBuffer2.BindFBO();
        workTexture = renderBuffer;
        Util.DrawQuad(workTexture);

        renderBuffer.BindFBO();
        shader.SetUniform("scale", 1.0f);
        workTexture = renderBuffer2;
        Util.DrawQuad(workTexture);

        GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, restoreFramebuffer);
        GL.PopAttrib();

        addShader.Bind();
        addShader.SetUniform("Texture0", 0);
        setBlend();

        // In highlight mode the source is drawn first with the effect's own blend setting.
        // Blending is then switched to BlurBlendType for the blur, which is drawn twice; under
        // OneOne this adds its contribution twice.
        if (m_highlightOn != 0) {

          Util.DrawQuad(m_texture);
          GL.Enable(EnableCap.Blend);
          Talnetec.Core.Texture.BlendMode(blurBlendType);
        }

        Util.DrawQuad(renderBuffer);

        if (m_highlightOn != 0) {
          Util.DrawQuad(renderBuffer);
        }
      }
      GL.PopMatrix();
      Shader.UnBind();
      return 0;
    }

    #endregion

    #endregion
  }
}
