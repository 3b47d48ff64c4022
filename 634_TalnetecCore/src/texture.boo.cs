using System;
using System.IO;

using System.Drawing.Imaging;
using System.Drawing;

using OpenTK.Graphics;
using Talnetec.Core.Log;

namespace Talnetec.Core
{
    public sealed class Texture: IDisposable, IManageable 
    {
		static Logger console = Logger.GetLogger("texture");
        public TextureWrapMode ClampS;
        public TextureWrapMode ClampT;
        private int bindCount = 0;
        public String Filename= "";
        public int Width, Height;
        
        Bitmap bitmap = null;
        
        uint? id = null;
        bool target = false;

        public Texture()
        {}
        public Texture(String filename)
        {
            Filename = filename;         
        }

        public Texture(int width, int height)
        {
            Width = width;
            Height = height;
        }
               
        public void Destroy()
        {       
            if(!id.HasValue || !GL.IsTexture(Id) )
				throw new Error("id " + id + " is not a texture");
				
            if(bindCount < 50)
                console.WriteLine(key + " bound " + bindCount + " times.");
                
			uint textureId = this.id.Value;
				 
            GL.DeleteTextures(1, ref textureId);
            this.id = null;
            #if WINDOWS
            if(target)
            {
                GL.Ext.DeleteFramebuffers(1, ref fb);
                GL.Ext.DeleteRenderbuffers(1, ref depth_rb);
            }
            #endif
            if(bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }
        
        public void Dispose()
        {
            Destroy();
        }

        public static void BlendMode(String type)
        {
            switch(type)
            {
                case "add":
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
                    break;
                case "mul":
                    GL.BlendFunc(BlendingFactorSrc.Zero, BlendingFactorDest.SrcColor);
                    break;
                case "blend":
                    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
                    break;
                default:
                    throw new Error("you can't do :" + type);
            }            
        }
        
        public void Bind()
        {
            bindCount++;
            if (!id.HasValue)
                throw new Error("id = null");

            GL.BindTexture(TextureTarget.Texture2D, Id);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)ClampS);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)ClampT);

        }

        public void Bind(int unit)
        {
            GL.ActiveTexture(TextureUnit.Texture0 + unit);
            Bind();
        }

        public uint Id
        {
            get {
                return id.Value;
            }
        }

        private void generateId()
        {
            if (id.HasValue)
                throw new Error("id already inited");

			uint newId;
            GL.GenTextures(1, out newId);
            this.id = newId;
        }

        public static int MakePow2(int n)
        {
            double res = Math.Log(n)/Math.Log(2);
            return (int) Math.Pow(2, Math.Ceiling(res));
        }
        
        public override string ToString()
        {
            return "[Talnetec.Texture id='" + Id + "' width='" + Width + "' height='" + Height + "']";
        }

        uint fb, depth_rb;
        public void BindFBO()
        {
            #if WINDOWS
            GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, fb);
            #endif
            GL.Viewport(0, 0, Width, Height);            
        }

        public static void UnBindFBO()
        {
            #if WINDOWS
            GL.Ext.BindFramebuffer(FramebufferTarget.FramebufferExt, 0);
            #endif
        }

        public void InitAsTarget()
        {

            if(Height == 0 || Width == 0)
                throw new Error("Width en of Height is 0 bij " + Key + " (" + Width + "x" + Height + ")");

            target = true;
            #if WINDOWS
            GL.Ext.GenFramebuffers(1, out fb);
            GL.Ext.GenRenderbuffers(1, out depth_rb);

            BindFBO();
            #endif
            Bind();

            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba8, Width, Height, 0, OpenTK.Graphics.PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMagFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);

            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);
			
			#if WINDOWS
            GL.Ext.FramebufferTexture2D(FramebufferTarget.FramebufferExt, FramebufferAttachment.ColorAttachment0Ext, TextureTarget.Texture2D, Id, 0);

            GL.Ext.BindRenderbuffer(RenderbufferTarget.RenderbufferExt, depth_rb);
            GL.Ext.RenderbufferStorage(RenderbufferTarget.RenderbufferExt, RenderbufferStorage.DepthComponent24, Width, Height);
            GL.Ext.FramebufferRenderbuffer(FramebufferTarget.FramebufferExt, FramebufferAttachment.DepthAttachmentExt, RenderbufferTarget.RenderbufferExt, depth_rb);

            CheckFBO();

            UnBindFBO();
            #endif
        }
        #if WINDOWS
        public void CheckFBO()
        {
            switch (GL.Ext.CheckFramebufferStatus(FramebufferTarget.FramebufferExt))
            {
                case FramebufferErrorCode.FramebufferCompleteExt:
                    break;
                case FramebufferErrorCode.FramebufferUnsupportedExt:
                    throw new Error("FBO init: Format not supported.");
                default:
                    throw new Error("FBO init: Programming error; will fail on all hardware");
            }
        }
        #endif
        public void InitEmpty()
        {
            Bind();
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);

            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, Width, Height, 0, OpenTK.Graphics.PixelFormat.Rgba, PixelType.UnsignedByte, IntPtr.Zero);
        }

        string key;
        #region IManageable Members

        public string Key
        {
            get{ return key; }
            set{ key = value; }
        }
        public bool Target 
        {            
            get{ return target; }
            set{ target = value; }
        }
        public void PreFork()
        {
            generateId();

            //target kunnen we wel in een tweede thread maken.
            //maar daarvoor moeten we het huidige context delen
            //en dat doen we niet. ;)
            if(target)
                InitAsTarget();
            else
                InitEmpty();
        }
        
        public void Load()
        {
            if(Filename == "" || Filename == null)
                return;

            if(!File.Exists(Filename) && !File.Exists(Filename.Replace("\\\\", "\\")))
				throw new Error("File ["  + Filename + "] does not exist!");

            try
            {
                bitmap = new Bitmap(Filename);
                bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
            catch(System.TypeInitializationException e)
            {
                console.WriteLine("If you are using osx : install xfree from either the developer dvd or download it somewhere, blame those mono guy's for not using native routines");
                throw e;
            }
            Size size = new Size((int)Math.Pow(2, Math.Ceiling(Math.Log(bitmap.Width, 2))),
                                 (int)Math.Pow(2, Math.Ceiling(Math.Log(bitmap.Height, 2))));


            if(size != bitmap.Size )
            {
                console.WriteLine("size error for " + Filename + " is " + bitmap.Width + "x" + bitmap.Height + " want " + size.Width + "x" + size.Height);
                Bitmap resized = new Bitmap(bitmap, size);
                bitmap.Dispose();
                bitmap = resized;
            }
            Width = size.Width;
            Height = size.Height;
        }

        public void PostJoin()
        {
            Bind();
            if(bitmap != null)
            {
                console.WriteLine("pixelformat:" + bitmap.PixelFormat);
                Rectangle rect = new Rectangle(0, 0, Width, Height);            
                BitmapData data;
                if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
                {
                    data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.CompressedRgb, Width, Height, 0, OpenTK.Graphics.PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);
                    bitmap.UnlockBits(data);
                }
                else
                {
                    data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                    GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.CompressedRgba , Width, Height, 0, OpenTK.Graphics.PixelFormat.Bgra , PixelType.UnsignedByte, data.Scan0);
                    bitmap.UnlockBits(data);
                }
            }
            
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMagFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            console.WriteLine("Loaded " + this);
        }
        #endregion
    }    
}
