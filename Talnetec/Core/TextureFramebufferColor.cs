/*
 * Makes a texture that serves as a color render target: a framebuffer object with an RGBA8 color
 * texture and a 24-bit depth renderbuffer, both at the texture's Width and Height. BindFBO
 * redirects drawing into it and sets a matching viewport. Destroy deletes both GL objects before
 * the base texture.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Diagnostics;

namespace Talnetec.Core
{
	//adapted from: http://www.opengl.org/wiki/Framebuffer_Object_Examples snippet .7
	public class TextureFramebufferColor: TextureFramebuffer
	{
		private uint depth_rb;
		private uint fb;

		public override void BindFBO()
		{
			GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, fb);
			GL.Viewport(0, 0, Width, Height);
		}

		/// <summary>
		/// The texture id must exist before InitAsTarget, which attaches it to the framebuffer.
		/// </summary>
		public override void Load()
		{
			generateId();
			InitAsTarget();
			
			bind();
			
			setFilter();
		}
		
		public override void InitAsTarget()
		{
			// A zero size is rejected with an Error before any GL objects are generated.
			if (Height == 0 || Width == 0)
			{
				throw new Error("Width en of Height is 0 bij " + Key + " (" + Width + "x" + Height + ")");
			}
			GL.Ext.GenFramebuffers(1, out fb);
			GL.Ext.GenRenderbuffers(1, out depth_rb);

			BindFBO();

			clampS = TextureWrapMode.ClampToEdge;
			clampT = TextureWrapMode.ClampToEdge;


			
			bind();

            // Passing IntPtr.Zero allocates texture storage without uploading pixels; rendering
            // fills it later.
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba8, Width, Height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
			
			setFilter();
			
			GL.Ext.FramebufferTexture2D(FramebufferTarget.Framebuffer, FramebufferAttachment.ColorAttachment0,TextureTarget.Texture2D, Id, 0);
			GL.Ext.BindRenderbuffer(RenderbufferTarget.Renderbuffer, depth_rb);
			
			GL.Ext.RenderbufferStorage(RenderbufferTarget.Renderbuffer, RenderbufferStorage.DepthComponent24, Width, Height);
			
			// The depth renderbuffer gives rendering into this target depth testing, since the
			// texture holds color only.
			GL.Ext.FramebufferRenderbuffer(FramebufferTarget.Framebuffer, FramebufferAttachment.DepthAttachment, RenderbufferTarget.Renderbuffer, depth_rb);
			
			CheckFBO();

			GL.Viewport(0, 0, Width, Height);
			GL.ClearColor(0, 0, 0, 0);
			// The new target is cleared to transparent black with cleared depth, then drawing
			// returns to the default framebuffer and the configured viewport.
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
			TextureFramebuffer.UnBindFBO();
			GL.Viewport(Configuration.get().viewPort);
		}
		
		public override void CheckFBO()
		{
			var status = GL.Ext.CheckFramebufferStatus(FramebufferTarget.Framebuffer);
			switch (status)
			{
				case FramebufferErrorCode.FramebufferComplete:
					break;
				case FramebufferErrorCode.FramebufferUnsupported:
					throw new Error(String.Format("FBO init: Format not supported: {0} (GL Error: {1})", Key, GL.GetError().ToString()));
				default:
					throw new Error("FBO init: Programming error; will fail on all hardware");
			}
		}
		public override void Destroy()
		{
			GL.Ext.DeleteFramebuffers(1, ref fb);
			GL.Ext.DeleteRenderbuffers(1, ref depth_rb);
			base.Destroy();
		}
		protected static TraceSource console = Logger.get("TextureFramebufferColor");

	}
}
