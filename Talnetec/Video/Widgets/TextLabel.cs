/*
 * Renders a text string into an OpenGL texture through a GDI+ bitmap. Setting Text or resizing
 * only marks the texture dirty. Render then redraws the bitmap and uploads it before TextureWidget
 * draws the quad. The bitmap, its Graphics and the texture share a power-of-two size and are
 * rebuilt together when that size changes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Talnetec.Core.Math3d;
using Talnetec.Core;
using Tao.OpenGl;

namespace Talnetec.Video.Widgets {
    public class TextLabel : TextureWidget {
        public enum Align { Center, Left, Right }

        protected string text;

        public string Text {
            get { return text; }
            set {
                text = value;
                // TextChanged is raised right away, before the new text is drawn.
                updateTexture();
                if( TextChangedHandler != null ) TextChangedHandler( this, new EventArgs() );
            }
        }

        protected Font font;
        private Bitmap bm;
        protected Graphics gfx;
        private StringFormat format;

        /// <summary>
        /// The format built by the last redraw; LineEdit copies it to measure the cursor position.
        /// </summary>
        public StringFormat StringFormat {
            get {
                return format;
            }
        }

        public Align Alignment = Align.Left;
        /// <summary>
        /// Reuses Align for the vertical axis: Left places text at the top and Right at the bottom.
        /// </summary>
        public Align VerticalAlignment = Align.Left;
        public bool Wrap = false;

        int textSizeX = 32;
        int textSizeY = 32;
        // These need to be set when text is updated.
        bool textureDirty = false;

        public delegate void TextChangedEventHandler( object sender, EventArgs args );
        private TextChangedEventHandler TextChangedHandler;

        public event TextChangedEventHandler TextChangedEvent {
            add { TextChangedHandler += value; }
            remove { TextChangedHandler -= value; }
        }

        public TextLabel() {
            initLabel();
        }

        public TextLabel( Widget parent )
            : base( parent ) {
            initLabel();
        }

        private void initLabel() {
            // Every new label starts with a placeholder text built from its Name.
            initLabel( "Empty " + Name );
        }

        private void initLabel( string txt ) {
            SetFont();
            Size = Style.LabelSize;
            // Unstretched, TextureWidget draws the texture at its own pixel size, so glyphs are
            // not scaled to the widget.
            StretchToFit = false;

            Text = txt;
        }

        public void SetFont() {
            font = new Font( Style.FontFamily, Style.FontSize );
        }

        //Size the texture to the next power of two that covers the widget, kept between 32 and 1024.
        //The texture is created when there is none and recreated when that size changes.
        private void reInitTexture() {
            // For a width of 100, log2 is about 6.64, rounded up to 7, giving 128; a width of 20
            // becomes 32 after clamping, and 2000 becomes 1024.
            Vec2 newSize = new Vec2( (int)Math.Pow( 2.0, Math.Ceiling( Math.Log( Size.X, 2 ) ) ), (int)Math.Pow( 2.0, Math.Ceiling( Math.Log( Size.Y, 2 ) ) ) );
            if( newSize.X < 32 ) newSize.X = 32;
            if( newSize.Y < 32 ) newSize.Y = 32;
            if( newSize.X > 1024 ) newSize.X = 1024;
            if( newSize.Y > 1024 ) newSize.Y = 1024;

            // The old texture, Graphics and bitmap are released before new ones are made at the
            // new size.
            if( bm == null || textSizeX != (int)newSize.X || textSizeY != (int)newSize.Y ) {
                if( TextureMap != null ) TextureMap.Destroy();
                textSizeX = (int)newSize.X;
                textSizeY = (int)newSize.Y;
                if( gfx != null ) gfx.Dispose();
                if( bm != null ) bm.Dispose();
                bm = new Bitmap( textSizeX, textSizeY );
                gfx = Graphics.FromImage( bm );
                TextureMap = TextureManager.NewUntitled( textSizeX, textSizeY, false );
                TextureMap.Bind();
                // A null data pointer only allocates the texture storage; reallyUpdateTexture
                // fills it later with glTexSubImage2D.
                Gl.glTexImage2D( Gl.GL_TEXTURE_2D, 0, Gl.GL_RGBA, textSizeX, textSizeY, 0, Gl.GL_BGRA_EXT, Gl.GL_UNSIGNED_BYTE, System.IntPtr.Zero );
            }
        }

        private void updateTexture() {
            textureDirty = true;
        }

        private void reallyUpdateTexture() {
            if( !textureDirty ) return;
            textureDirty = false;



            // Text is laid out within the widget's size; the rest of the larger bitmap stays
            // transparent.
            RectangleF rect = new RectangleF( 0, 0, Size.X, Size.Y );
            // Transparent clearing leaves every pixel without text invisible under the alpha
            // blending in TextureWidget.
            gfx.Clear( Color.FromArgb( 0 ) );
            // Style.TextColor is read as R, G, B in X, Y, Z and alpha in W, each scaled from 0..1
            // to 0..255.
            Brush brush = new SolidBrush( Color.FromArgb( (int)( Style.TextColor.W * 255.0f ),
                (int)( Style.TextColor.X * 255.0f ),
                (int)( Style.TextColor.Y * 255.0f ),
                (int)( Style.TextColor.Z * 255.0f ) ) );

            if( Wrap ) format = new StringFormat();
            else format = new StringFormat( StringFormatFlags.NoWrap );

            switch( VerticalAlignment ) {
                case Align.Center:
                    format.LineAlignment = StringAlignment.Center;
                    break;
                case Align.Left:
                    format.LineAlignment = StringAlignment.Near;
                    break;
                case Align.Right:
                    format.LineAlignment = StringAlignment.Far;
                    break;
            }
            switch( Alignment ) {
                case Align.Center:
                    format.Alignment = StringAlignment.Center;
                    break;
                case Align.Left:
                    format.Alignment = StringAlignment.Near;
                    break;
                case Align.Right:
                    format.Alignment = StringAlignment.Far;
                    break;
            }

            gfx.DrawString( text, font, brush, rect, format );
            brush.Dispose();

            Rectangle r = new Rectangle( 0, 0, textSizeX, textSizeY );
            // The whole bitmap is uploaded; GDI+ 32bpp ARGB pixels lie in memory as B, G, R, A
            // bytes, matching the GL_BGRA upload format.
            BitmapData data = bm.LockBits( r, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb );

            TextureMap.Bind();
            Gl.glTexSubImage2D( Gl.GL_TEXTURE_2D, 0, 0, 0, textSizeX, textSizeY, Gl.GL_BGRA, Gl.GL_UNSIGNED_BYTE, data.Scan0 );

            bm.UnlockBits( data );
        }

        public override void OnResize() {
            // The texture size is settled first, so the redraw at the next Render targets a bitmap
            // of the right size.
            reInitTexture();
            updateTexture();
        }

        public override void Render() {
            //We need to update the texture here not in the event handler, so resizes, which generate multiple calls to OnResize,
            //don't destroy the texture while it's bound.
            reallyUpdateTexture();
            base.Render();
        }
    }
}
