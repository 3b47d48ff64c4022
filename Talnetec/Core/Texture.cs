/*
 * Each object owns at most one GL texture name: generateId creates it and sets hasId, Destroy
 * deletes it and clears the flag, and the filter setters reach GL only while the flag is set. Both
 * Bind overloads go through bind, which counts the call and re-sends the S and T wrap modes,
 * whereas filters are sent only by setFilter. UploadBitmapToOpengl writes into whatever texture is
 * bound on the active unit, so a bind must come first. BlendMode only sets global GL blend state.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
	/// <summary>
	/// Base of every OpenGL texture: the id, its size, wrap and filter settings, binding and the
	/// upload of a System.Drawing bitmap. Textures are kept by name in Manager&lt;Texture&gt; and
	/// written to XML by that name, so ToString gives the Key.
	/// </summary>
	public abstract class Texture : IManageable
	{
		protected static TraceSource console = Logger.get("texture");

		private string key;
		private uint id;
		private bool hasId = false;
		/// <summary>
		/// Counts every bind call, including those made by applyFilter; nothing here resets it.
		/// </summary>
		private int bindCount = 0;

		protected int width, height;
		protected Bitmap bitmap;
		protected TextureTarget textureTarget = TextureTarget.Texture2D;
		protected TextureMinFilter minFilter = TextureMinFilter.Linear;
		protected TextureMagFilter magFilter = TextureMagFilter.Linear;
		/// <summary>
		/// Wrap modes are only stored by their setters and reach GL on the next bind.
		/// </summary>
		protected TextureWrapMode clampS = TextureWrapMode.Repeat;
		protected TextureWrapMode clampT = TextureWrapMode.Repeat;

		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		public abstract void Load();

		public uint Id { get { return id; } }

		public int BindCount { get { return bindCount; } }

		public int Width
		{
			get { return width; }
			set { width = value; }
		}

		public int Height
		{
			get { return height; }
			set { height = value; }
		}

		public void Size(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		public TextureWrapMode ClampS
		{
			get { return clampS; }
			set { clampS = value; }
		}

		public TextureWrapMode ClampT
		{
			get { return clampT; }
			set { clampT = value; }
		}

		public TextureMinFilter MinFilter
		{
			get { return minFilter; }
			set { minFilter = value; applyFilter(); }
		}

		public TextureMagFilter MagFilter
		{
			get { return magFilter; }
			set { magFilter = value; applyFilter(); }
		}

		/// <summary>
		/// Binds first so the filter lands on this texture, which leaves it bound on the active
		/// unit; before an id exists, the value just waits in the field.
		/// </summary>
		private void applyFilter()
		{
			if (hasId)
			{
				bind();
				setFilter();
			}
		}

		protected void generateId()
		{
			GL.GenTextures(1, out id);
			hasId = true;
		}

		protected virtual void bind()
		{
			bindCount++;
			GL.BindTexture(textureTarget, id);
			GL.TexParameter(textureTarget, TextureParameterName.TextureWrapS, (int)clampS);
			GL.TexParameter(textureTarget, TextureParameterName.TextureWrapT, (int)clampT);
		}

		protected virtual void setFilter()
		{
			GL.TexParameter(textureTarget, TextureParameterName.TextureMinFilter, (int)minFilter);
			GL.TexParameter(textureTarget, TextureParameterName.TextureMagFilter, (int)magFilter);
		}

		public void Bind()
		{
			bind();
		}

		public void Bind(int unit)
		{
			GL.ActiveTexture(IntToTextureUnit(unit));
			bind();
		}

		/// <summary>
		/// Relies on the unit enums being consecutive, so 2 gives Texture2.
		/// </summary>
		public static TextureUnit IntToTextureUnit(int unit)
		{
			return TextureUnit.Texture0 + unit;
		}

		/// <summary>
		/// Uploads the bitmap into the bound texture; with dispose set, the bitmap is released after.
		/// </summary>
		protected void UploadBitmapToOpengl(bool dispose)
		{
			width = bitmap.Width;
			height = bitmap.Height;
			Rectangle rect = new Rectangle(0, 0, width, height);
			BitmapData data;
			if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format24bppRgb)
			{
				data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
				// System.Drawing pads each 24-bit row to a multiple of four bytes, which this
				// alignment matches: a 5-pixel row is 15 bytes plus one pad byte.
				GL.PixelStore(PixelStoreParameter.UnpackAlignment, 4);
				GL.TexImage2D(textureTarget, 0, PixelInternalFormat.Rgb, width, height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);
			}
			else
			{
				// Any other format is converted to 32-bit ARGB, whose bytes lie in memory as B, G,
				// R, A, hence Bgra.
				data = bitmap.LockBits(rect, ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				GL.TexImage2D(textureTarget, 0, PixelInternalFormat.Rgba, width, height, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
			}
			bitmap.UnlockBits(data);
			if (dispose)
			{
				bitmap.Dispose();
				bitmap = null;
			}
		}

		public static void BlendMode(BlendType type)
		{
			// Reset first, since only Sub and Rsub change the equation; otherwise a later Blend
			// would still subtract.
			GL.BlendEquation(BlendEquationMode.FuncAdd);
			switch (type)
			{
				case BlendType.Blend:
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
					break;
				case BlendType.Add:
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
					break;
				case BlendType.Mul:
					GL.BlendFunc(BlendingFactorSrc.Zero, BlendingFactorDest.SrcColor);
					break;
				// FuncSubtract gives source times alpha minus destination; Rsub below reverses it
				// to destination minus source times alpha.
				case BlendType.Sub:
					GL.BlendEquation(BlendEquationMode.FuncSubtract);
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
					break;
				case BlendType.Rsub:
					GL.BlendEquation(BlendEquationMode.FuncReverseSubtract);
					GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
					break;
				case BlendType.OneOne:
					GL.BlendFunc(BlendingFactorSrc.One, BlendingFactorDest.One);
					break;
				default:
					throw new Error("you can't do :" + type);
			}
		}

		public virtual void Destroy()
		{
			// The flag makes a second Destroy do nothing rather than delete the id again.
			if (hasId)
			{
				GL.DeleteTextures(1, ref id);
				hasId = false;
			}
		}

		public override string ToString()
		{
			return Key;
		}
	}
}
