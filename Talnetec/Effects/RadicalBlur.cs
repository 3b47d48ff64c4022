/*
 * Produces a radial zoom blur around a moving point by chaining three shader passes. The first
 * pass blurs the input texture into one offscreen buffer. The second pass blurs that buffer into a
 * second buffer with half the reach. The third pass blurs again with a quarter of the first reach,
 * draws into whatever framebuffer was bound before Draw, and mixes in the unblurred input. The two
 * 512×512 buffers are static, so all instances share them and only the first Initialize creates
 * them.
 */
using System.ComponentModel;
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;
using OpenTK;

namespace Talnetec.Effects
{
    /// <summary>
    /// Creates a spin/zoom blur of a specified origin
    /// </summary>
    public class RadicalBlur : Effect
    {
        /// <summary>
        /// Amount of original texture.
        /// </summary>
        [Description("Amount of original texture.")]
        [DefaultValue(typeof(Parser), "0.1")]
        [Category("Basic")]
        [Parameter]
		public Parser OriAlpha
		{
			get { return oriAlpha; }
			set { oriAlpha = value; }
		}
		private Parser oriAlpha = new Parser("0.1");

        /// <summary>
        /// Amount of blur added.
        /// </summary>
        [Description("Amount of blur added.")]
        [DefaultValue(typeof(Parser), "0.9")]
        [Category("Basic")]
        [Parameter]
		public Parser BlurAlpha
		{
			get { return blurAlpha; }
			set { blurAlpha = value; }
		}
		private Parser blurAlpha = new Parser("0.9");

        /// <summary>
        /// Blur origin
        /// </summary>
        [Description("Blur origin")]
        [Category("Basic")]
        [DefaultValue(typeof(Parser), "c(t*20)")]
        [Parameter]
		public Parser BlurCenterX
		{
			get { return blurCenterX; }
			set { blurCenterX = value; }
		}
		private Parser blurCenterX = new Parser("c(t*20)");

        /// <summary>
        /// Blur origin
        /// </summary>
        [Category("Basic")]
        [Description("Blur origin")]
        [DefaultValue(typeof(Parser), "s(t*20)")]
        [Parameter]
		public Parser BlurCenterY
		{
			get { return blurCenterY; }
			set { blurCenterY = value; }
		}
        private Parser blurCenterY = new Parser("s(t*20)");

        /// <summary>
        /// Zoom amount (use values 0.0 .. 0.3) 
        /// </summary>
        [Category("Basic")]
        [Description("Zoom amount (use values 0.0 .. 0.3) ")]
        [DefaultValue(typeof(Parser), "0.22")]
        [Parameter]
        public Parser Zoom
        {
            get { return zoom; }
            set { zoom = value; }
        }
        private Parser zoom = new Parser("0.22");

        /// <summary>
        /// Number of passes, more is slower
        /// </summary>
        [DefaultValue(typeof(Parser), "9")]
        [Parameter]
        [Category("Basic")]
        [Description("Number of passes, more is slower")]
        public Parser Passes
        {
            get { return passes; }
            set { passes = value; }
        }
        private Parser passes = new Parser("9");

        /// <summary>
        /// The Texture to blur
        /// </summary>
        [Description("The Texture to blur")]
        [Parameter]
        [Category("Basic")]
        public Texture texture
        {
            get { return m_texture; }
            set { m_texture = value; }
        }
        private Texture m_texture;

        /// <summary>
        /// These buffers are shared by every instance. Each Draw writes both buffers before it
        /// reads them, so their contents matter only within one Draw call.
        /// </summary>
        private static TextureFramebuffer renderBuffer1 = null;
        private static TextureFramebuffer renderBuffer2 = null;
        private Shader shader1;
        private Shader shader2;
        private Shader shader3;

        /// <summary>
        /// The clip-space position comes straight from the vertex with no matrices applied, and
        /// sign() snaps it to -1, 0 or 1. texCoord then maps -1 to 0 and 1 to 1, so a quad with
        /// corners at ±1 covers the target with coordinates 0..1.
        /// </summary>
        private string vertexShaderString = @"
varying vec2  texCoord;

void main(void)
{
   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
   gl_Position = sign( gl_Position );
    
   // Texture coordinate for screen aligned (in correct range):
   texCoord = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
      
}
";

        /// <summary>
        /// Averages samples that step from texCoord toward blurCenter. x takes the values 1,
        /// 1-1/passes and so on while it stays above 0, and each sample is weighted 1/passes. With
        /// passes 9 and zoom 0.22, this pass scales the offset by 4, so the farthest sample lies
        /// 0.88 of the way to the center.
        /// </summary>
        private string fragmentShaderPass1 = @"
uniform sampler2D Texture0;
uniform float passes;
uniform float zoom;
uniform vec2 blurCenter;
varying vec2 texCoord;

void main(void)
{
   vec4 c = vec4(0.0);
   for (float x = 1.0; x > 0.0; x -= 1.0/passes) {
      vec2 d = (-texCoord + blurCenter ) * x * zoom * 4.0;
      c+= 1.0/passes * texture2D( Texture0, texCoord + d);
   }
   gl_FragColor = c;
}
";

        /// <summary>
        /// Uses the same sampling as the first pass, but the offset is scaled by 2, so the reach is
        /// half: 0.44 of the way to the center at the defaults.
        /// </summary>
        private string fragmentShaderPass2 = @"
uniform sampler2D Texture0;
uniform float passes;
uniform float zoom;
uniform vec2 blurCenter;
varying vec2 texCoord;

void main(void)
{
   vec4 c = vec4(0.0);
   for (float x = 1.0; x > 0.0; x -= 1.0/passes) {
      vec2 d = (-texCoord + blurCenter ) * x * zoom * 2.0;
      c+= 1.0/passes * texture2D( Texture0, texCoord + d);
   }
   gl_FragColor = c;
}
";

        /// <summary>
        /// The final pass reaches zoom times the distance to the center. It outputs the original
        /// texture times oriAlpha plus the blur times blurAlpha, and the defaults 0.1 and 0.9 sum
        /// to 1.
        /// </summary>
        private string fragmentShaderPass3 = @"
uniform sampler2D Texture0;
uniform sampler2D Texture1;
uniform float passes;
uniform float zoom;
uniform float oriAlpha;
uniform float blurAlpha;
uniform vec2 blurCenter;
varying vec2 texCoord;


void main(void)
{
   vec4 c = vec4(0.0);
   for (float x = 1.0; x > 0.0; x -= 1.0/passes) {
      vec2 d = (-texCoord + blurCenter ) * x * zoom;
      c+= 1.0/passes * texture2D( Texture0, texCoord + d);
   }
   gl_FragColor = texture2D( Texture1, texCoord) * oriAlpha +  c * blurAlpha;
}

";

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RadicalBlur()
        {

        }

        /// <summary>
        /// Called once on creation
        /// </summary>
        public override void Initialize()
        {
            // ClampToEdge keeps samples pushed past the border from wrapping around to the
            // opposite edge.
            if (renderBuffer1 == null)
            {
                renderBuffer1 = TextureManager.NewTextureFramebuffer(512, 512, "radikal1");
                renderBuffer1.ClampS = TextureWrapMode.ClampToEdge;
                renderBuffer1.ClampT = TextureWrapMode.ClampToEdge;
                renderBuffer2 = TextureManager.NewTextureFramebuffer(512, 512, "radikal2");
                renderBuffer2.ClampS = TextureWrapMode.ClampToEdge;
                renderBuffer2.ClampT = TextureWrapMode.ClampToEdge;
            }

			// The shader fields are assigned only here, so Draw depends on Initialize having run
			// first.
			shader1 = ShaderManager.LoadShaderByString("effect.RadicalBlur1", vertexShaderString, fragmentShaderPass1);
			shader2 = ShaderManager.LoadShaderByString("effect.RadicalBlur2", vertexShaderString, fragmentShaderPass2);
			shader3 = ShaderManager.LoadShaderByString("effect.RadicalBlur3", vertexShaderString, fragmentShaderPass3);
        }

        /// <summary>
        /// Clean up the once initialized bits
        /// </summary>
        public void Deinitialize()
        {

        }

        /// <summary>
        /// Called every frame draw
        /// </summary>
        /// <returns>a 0 so chains do not get overloaded</returns>
		public override object Draw()
        {
            // Feeds the timer into the expressions that all three passes read.
            blurCenterX.SetVar(0, Timer);
            blurCenterY.SetVar(0, Timer);
            zoom.SetVar(0, Timer);
            passes.SetVar(0, Timer);
            // Stores the caller's framebuffer binding so that the final pass can return to it
            // instead of assuming the default framebuffer.
            int fbo;
            GL.GetInteger(GetPName.FramebufferBinding, out fbo);
            // Saves the viewport here. PopAttrib restores it after the two offscreen passes and
            // before the final pass draws into the caller's target.
            GL.PushAttrib(AttribMask.ViewportBit);
            GL.PushMatrix();
            GL.LoadIdentity();
            renderBuffer1.BindFBO();
            shader1.Bind();
            m_texture.Bind(0);
            shader1.SetUniform("Texture0", 0);
            shader1.SetUniform("blurCenter", new Vector2(blurCenterX.Get(Timer), blurCenterY.Get(Timer)));
            shader1.SetUniform("passes", passes.Get(Timer));
            shader1.SetUniform("zoom", zoom.Get(Timer));
            drawQuad();
            // The second pass reads the buffer the first pass just wrote, so the two buffers must
            // stay distinct.
            renderBuffer2.BindFBO();
            shader2.Bind();
            renderBuffer1.Bind(0);
            shader2.SetUniform("Texture0", 0);
            shader2.SetUniform("blurCenter", new Vector2(blurCenterX.Get(Timer), blurCenterY.Get(Timer)));
            shader2.SetUniform("passes", passes.Get(Timer));
            shader2.SetUniform("zoom", zoom.Get(Timer));
            drawQuad();
            GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, fbo);
            GL.PopAttrib();
            // Blending is set only for the final pass, which is the one drawn onto the caller's
            // framebuffer.
            setBlend();
            shader3.Bind();
            renderBuffer2.Bind(0);
            shader3.SetUniform("Texture0", 0);
            // Unit 1 holds the unblurred input, which the shader mixes in by oriAlpha.
            m_texture.Bind(1);
            shader3.SetUniform("Texture1", 1);
            shader3.SetUniform("blurCenter", new Vector2(blurCenterX.Get(Timer), blurCenterY.Get(Timer)));
            shader3.SetUniform("passes", passes.Get(Timer));
            shader3.SetUniform("zoom", zoom.Get(Timer));
            shader3.SetUniform("oriAlpha", oriAlpha.Get(Timer));
            shader3.SetUniform("blurAlpha", blurAlpha.Get(Timer));
            drawQuad();
            GL.PopMatrix();
            Shader.UnBind();
            return 0;
        }

        /// <summary>
        /// Draws a quad with corners at ±1 that covers the target; all three passes use it.
        /// </summary>
        private void drawQuad()
        {
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0, 0);
            GL.Vertex2(-1, -1);
            GL.TexCoord2(1, 0);
            GL.Vertex2(1, -1);
            GL.TexCoord2(1, 1);
            GL.Vertex2(1, 1);
            GL.TexCoord2(0, 1);
            GL.Vertex2(-1, 1);
            GL.End();
        }
    }
}
