/*
 * Renders a string into a texture. The text is measured, drawn white on a transparent bitmap and
 * flipped for GL; when non-power-of-two textures are unsupported, it is scaled to power-of-two
 * sides before upload. Setting Text or Font redraws and reuploads at once.
 */
using System;
using System.Linq;
using OpenTK.Graphics.OpenGL;

using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;

using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Talnetec.Core
{
	public class TextureText : Texture
	{
		private String text;
		private Font font = new Font("Comic Sans MS", 150, FontStyle.Bold);
		bool haveNPOT = false;

		public TextureText(String text):base()
		{
			haveNPOT = Util.SupportsExtension("GL_ARB_texture_non_power_of_two");
			generateId();
			Text = text;//the Text setter also calls bind, upload and setFilter
		}
		
		public string Text{
			get{return text;}
			set{
				text = value;
				makeTextBitmap(text);
				
				bind();
				UploadBitmapToOpengl(true);
				setFilter();
			}
		}
		
		public Font Font{
			get{return font;}
			set{
				// Reassigning Text reruns the whole render and upload with the new font.
				font = value; Text = text;
			}
		}

		private void makeTextBitmap(string text)
		{
			Bitmap measureBmp = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(measureBmp);
			StringFormat f = new StringFormat();
			
			Size s = g.MeasureString(text, font).ToSize();
			g.Dispose();
			measureBmp.Dispose();

			// Rounds up to a multiple of 4, adding a full 4 when already aligned: 101 gives 104,
			// and 100 also gives 104; capped at 16384.
			s.Width = Math.Min(16384,s.Width + (4 - (s.Width % 4)));
			s.Height = Math.Min(16384, s.Height + (4 - (s.Height % 4)));

			if (bitmap != null) bitmap.Dispose();
			bitmap = new Bitmap(s.Width, s.Height);
			g = Graphics.FromImage(bitmap);
			g.Clear(Color.Transparent);

			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			g.DrawString(text, font, Brushes.White, new Point(0, 0), f);
			g.Dispose();
			f.Dispose();
			// Rotating 180 degrees then flipping horizontally equals a vertical flip, which puts
			// the first text row at the bottom, where GL's texture origin lies.
			bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);

			if (!haveNPOT)
			{
				// Each side rounds up to a power of two: a width of 104 has log2 about 6.7 and
				// ceiling 7, so it becomes 128.
				Size newSize = 
					new Size((int)Math.Pow(2, Math.Ceiling(Math.Log(bitmap.Width, 2))),
				         (int)Math.Pow(2, Math.Ceiling(Math.Log(bitmap.Height, 2))));
				if (newSize != bitmap.Size)
				{
                    console.TraceInformation("Resizing TextureText " + this.text + ": " + bitmap.Width + "x" + bitmap.Height + " to " + newSize.Width + "x" + newSize.Height);
                    System.Drawing.Bitmap newBmp = new Bitmap(bitmap, newSize);
                    bitmap.Dispose();
                    bitmap = newBmp;
				}
			}

			Width = bitmap.Width;			
			Height = bitmap.Height;
		}

		public override void Load() {
			makeTextBitmap(text);
			
			bind();
			UploadBitmapToOpengl(true);
			
			setFilter();
		}
	}
}
