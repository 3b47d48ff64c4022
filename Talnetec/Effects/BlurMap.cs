/*
 * Blurs a texture by a per-pixel amount read from a second texture. It renders through two
 * offscreen passes, then draws the result into the framebuffer that was bound on entry. The
 * fragment shader averages 16 samples of Texture0 around each pixel. Each fixed offset is scaled
 * by the radius factor and by the red and green of the blur map, read at the shifted coordinate.
 * The two 512 by 512 render targets are static, shared by every instance and created by the first
 * Initialize.
 */
using System.ComponentModel;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;


namespace Talnetec.Effects
{
	public class BlurMap:Core.Effect
	{
		
		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		public Parser radius {
			get { return m_radius; }
			set { m_radius = value; }
		}
		
		[Parameter]
		public Texture texture 
		{
			get { return m_texture; }
			set { m_texture = value; }
		}
		
		[Parameter]
		public Texture blurmap 
		{
			get { return m_blurmap; }
			set { m_blurmap = value; }
		}

		[Parameter]
		[DefaultValue(typeof(Parser), "1")]
		public Parser alpha {
			get { return m_alpha; }
			set { m_alpha = value; }
		}

		public Parser m_radius = new Parser("1");
		public Parser m_alpha = new Parser("1");

		public BlurMap()
		{
		}
		public Texture m_texture;
		public Texture m_blurmap;
		static TextureFramebuffer renderBuffer;
		static TextureFramebuffer renderBuffer2;
		Shader shader;

		/// <summary>
		/// Example: with factor 1 and a blur map texel of (0.5,0.5), each kernel offset is halved
		/// before it is added to uv.
		/// </summary>
		static string fragmentShader = @"
uniform sampler2D Texture0;
uniform sampler2D Texture1;
uniform float factor;
uniform vec2 texoffs;

void main(void)
{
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
      color += texture2D(Texture0, uv+(kernel[i]*texture2D(Texture1, uv+texoffs).xy*vec2(factor)));
   }
   
   color /= vec4(16);
   
   gl_FragColor = color;
}";

		/// <summary>
		/// Shift applied to the coordinate at which the blur map is read; Draw passes it to the
		/// shader as texoffs.
		/// </summary>
		[DefaultValue(typeof(Parser), "0")]
		[Parameter]
		public Parser UoffsBlurmap{
			get{ return uoffs; }
			set{ uoffs = value;}
		}
		[DefaultValue(typeof(Parser), "0")]
		[Parameter]
		public Parser VoffsBlurmap{
			get{ return voffs; }
			set{ voffs = value;}
		}

		Parser uoffs=new Parser("0");
		Parser voffs=new Parser("0");


		/// <summary>
		/// The null checks make the render targets a one-time allocation across all instances,
		/// while the shader is loaded once per instance.
		/// </summary>
		public override void Initialize() {
			if (renderBuffer == null) {
				renderBuffer = TextureManager.NewTextureFramebuffer(512, 512);
			}
			if (renderBuffer2 == null) {
				renderBuffer2 = TextureManager.NewTextureFramebuffer(512, 512);
			}
			shader = ShaderManager.LoadShaderByString("BlurMap", ShaderManager.VertexShaderScreenAlignedQuad, fragmentShader);	
		}

		public override object Draw()
		{
			int fboId;
			// The framebuffer bound on entry is saved so that the final quad goes back to it
			// rather than to the default framebuffer.
			GL.GetInteger(GetPName.FramebufferBinding, out fboId);			

			m_radius.SetVar(0,Timer);
			float m_factor = m_radius.Get(Timer);
			// The current colour's alpha carries the alpha expression; with no expression, it
			// falls back to 0.9.
			if (m_alpha != null) {
				GL.Color4(1.0f, 1.0f, 1.0f, m_alpha.Get(Timer));
			}else{
				GL.Color4(1.0, 1.0, 1.0, 0.9);
			}
	
		    GL.PushMatrix();
		    GL.LoadIdentity();
			Texture renderTexture=m_texture;

			shader.Bind();
			// factor scales every kernel offset, so a radius of 0 samples the same point 16 times
			// and leaves the image unblurred.
			shader.SetUniform("factor", m_radius.Get(Timer));
			shader.SetUniform("Texture0", 0);
			m_texture.Bind(0);
			shader.SetUniform("Texture1", 1);
			m_blurmap.Bind(1);
			// Pushed after the binds: Mesa forgets texture state changed under a narrower push, and the PopAttrib around each effect left unit 1 active.
			GL.PushAttrib(AttribMask.ViewportBit);
			// The viewport matches the 512 by 512 targets for both passes; PopAttrib later
			// restores the caller's viewport.
			GL.Viewport(0, 0, renderBuffer.Width, renderBuffer.Height);

		    // First pass: the source texture is drawn with the blur program bound into
		    // renderBuffer.
		    renderBuffer.BindFBO();
			shader.SetUniform("texoffs",new Vector2(uoffs.Get(Timer), voffs.Get(Timer)));
			Util.DrawQuad(renderTexture);	
			
			TextureFramebuffer.UnBindFBO();
						
			// Second pass: renderBuffer is drawn into renderBuffer2.
			renderBuffer2.BindFBO();
			Util.DrawQuad(renderBuffer);
			

				
			// Rebinds the saved framebuffer id instead of calling UnBindFBO, so an effect drawn
			// into an outer target keeps drawing there.
			GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, fboId);
			GL.PopAttrib();

			setBlend();
			Util.DrawQuad(renderBuffer2);
			
			// Undoes the matrix push made at the start and releases the program for whatever is
			// drawn next.
			GL.PopMatrix();
			Shader.UnBind();
		    return 0;
		}
		
	}
}
