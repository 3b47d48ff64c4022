/*
 * Base for textures that also serve as framebuffer render targets. Subclasses create and bind
 * their framebuffer object, while UnBindFBO returns drawing to the default framebuffer and
 * CheckFBO turns an incomplete framebuffer status into an Error.
 */
using System;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
	public abstract class TextureFramebuffer : Texture
	{

		protected TextureFramebuffer()
		{
		}

		//gevonden als http://www.opengl.org/wiki/Framebuffer_Object_Examples
		//snippet .7
		public abstract void BindFBO();

		public abstract void InitAsTarget();

		public static void UnBindFBO()
		{
			// Binding name 0 restores the window's default framebuffer.
			GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, 0);
		}

		public virtual void CheckFBO()
		{
			FramebufferErrorCode status = GL.Ext.CheckFramebufferStatus(FramebufferTarget.Framebuffer);

			switch(status)
			{
				case FramebufferErrorCode.FramebufferComplete:
				break;
				
				case FramebufferErrorCode.FramebufferUnsupported:
					throw new Error
						(
							String.Format("FBO init: Format not supported: {0} (GL Error: {1})", 
							              Key, 
							              GL.GetError().ToString()
	                                     )
						);

				default:
					throw new Error("FBO init: Programming error; will fail on all hardware");
					
			}
		}
	}
}
