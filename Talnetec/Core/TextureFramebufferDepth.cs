/*
 * Makes a depth-only render target: a framebuffer whose single attachment is a depth texture, with
 * no color buffer. Rendering into it after BindFBO fills the texture, which setFilter configures
 * for comparison sampling.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
	public class TextureFramebufferDepth : TextureFramebuffer
	{
		private UInt32 fb;
		
		public override void BindFBO()
		{
			GL.BindFramebuffer(FramebufferTarget.Framebuffer, fb);
			GL.Viewport(0,0,Width,Height);
		}
		/// <summary>
		/// Nearest filtering plus compare mode makes a lookup return the result of comparing the
		/// reference coordinate R with the stored depth using less-or-equal, spread as luminance,
		/// rather than the raw depth.
		/// </summary>
		protected override void setFilter()
		{
			GL.TexParameter(textureTarget, TextureParameterName.TextureMinFilter, (int) TextureMinFilter.Nearest);
			GL.TexParameter(textureTarget, TextureParameterName.TextureMagFilter, (int) TextureMagFilter.Nearest);
			GL.TexParameter(textureTarget, TextureParameterName.TextureCompareMode, (int) TextureCompareMode.CompareRToTexture);
			GL.TexParameter(textureTarget, TextureParameterName.DepthTextureMode, (int) PixelFormat.Luminance);
			GL.TexParameter(textureTarget, TextureParameterName.TextureCompareFunc, (int) DepthFunction.Lequal);
		}
		
		public override void Load()
		{
			generateId();
			InitAsTarget();
			
			bind();
			
			setFilter();
		}
		
		public override void InitAsTarget()
		{
			if (Height == 0 || Width == 0)
			{
				throw new Error("Width en of Height is 0 bij " + Key + " (" + Width + "x" + Height + ")");
			}
			GL.GenFramebuffers(1, out fb);
			BindFBO();
			
			clampS = TextureWrapMode.ClampToEdge;
			clampT = TextureWrapMode.ClampToEdge;
			
			bind();
			// Depth component storage without pixel data, sized to the target.
			GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.DepthComponent, Width, Height, 0, PixelFormat.DepthComponent, PixelType.UnsignedInt, System.IntPtr.Zero);
			
			setFilter();
			
			GL.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment,TextureTarget.Texture2D, Id, 0);
			// With no color attachment the draw buffer is set to none; otherwise the framebuffer
			// would report as incomplete.
			GL.DrawBuffer(DrawBufferMode.None);
			
			
			CheckFBO();
			TextureFramebuffer.UnBindFBO();
		}
		
		public override void CheckFBO()
		{
			FramebufferErrorCode stat = GL.Ext.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
			switch (stat)
			{
				case FramebufferErrorCode.FramebufferComplete:
				break;
				
				case FramebufferErrorCode.FramebufferUnsupported:
				throw new Error("FBO init: Format not supported: " + Key + " (GL Error: " + GL.GetError().ToString()  + ")");

				default:
				// The status is appended so the failing completeness code shows in the message.
				throw new Error("FBO init: Programming error; will fail on all hardware: " + stat);
			}
		}

		public override void Destroy()
		{
			GL.DeleteFramebuffers(1, ref fb);
			base.Destroy();
		}
	}
}
