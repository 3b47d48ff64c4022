using System;
using System.Drawing;

namespace Talnetec.Core
{
    /// <summary>
    /// Texture containing text rendered with System.Drawing 
    /// </summary>
    public class TextureText2 : Texture
    {
        private Graphics g;
        /// <summary>
        /// Before OpenGL 2.0, texture sizes had to be powers of 2. Later versions
        /// allow sizes that are not powers of 2. In those cases, we can
        /// create a texture exactly the size of the text, without padding.
        /// </summary>
        private bool haveNPOT = false;

        /// <summary>
        /// Create text bitmap with specified width and height
        /// </summary>
        public TextureText2(int w, int h)
        {
            width = w;
            height = h;
            bitmap = new Bitmap(Width, Height);
            g = Graphics.FromImage(bitmap);
            haveNPOT = Util.SupportsExtension("GL_ARB_texture_non_power_of_two");
            generateId();
        }


        private void makeTextBitmap(String text, Font font, String align)
        {
            g.Clear(Color.Transparent);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            StringFormat sf = new StringFormat();
            switch (align)
            {
                case "left": sf.Alignment = StringAlignment.Near; break;
                case "right": sf.Alignment = StringAlignment.Far; break;
                case "center": sf.Alignment = StringAlignment.Center; break;
                default: sf.Alignment = StringAlignment.Near; break;
            }
            g.DrawString(text, font, Brushes.White, new Rectangle(0, 0, width, height), sf);
            if (!haveNPOT)
            {
                Size potSize = new Size(
                    (int)Math.Pow(2, Math.Ceiling(Math.Log(bitmap.Width, 2))),
                    (int)Math.Pow(2, Math.Ceiling(Math.Log(bitmap.Height, 2))));
                if (potSize != bitmap.Size)
                {
                    Texture.console.TraceInformation("Resizing TextureText2 " + text + ": " + bitmap.Width + "x" + bitmap.Height + " to " + potSize.Width + "x" + potSize.Height);
                    Bitmap resized = new Bitmap(bitmap, potSize);
                    g.Dispose();
                    bitmap.Dispose();
                    bitmap = resized;
                    g = Graphics.FromImage(bitmap);
                }
            }
        }
        public override void Load()
        { }

        public void FillTexture(String text, Font font, String align)
        {
            makeTextBitmap(text, font, align);
            bind();
            UploadBitmapToOpengl(false);
            setFilter();
        }
    }
}
