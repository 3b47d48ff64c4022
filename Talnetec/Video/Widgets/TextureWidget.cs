/*
 * Draws a textured quad over the base widget's rendering, alpha-blended and with TextureColor set
 * as the current colour. The quad is either stretched over the local area or drawn at the
 * texture's own size from the local origin.
 */
using System;
using Talnetec.Core;
using Talnetec.Core.Math3d;

namespace Talnetec.Video.Widgets {
	public class TextureWidget : Widget {
        public Texture TextureMap;
        public bool StretchToFit = false;
        public Vec4 TextureColor = new Vec4( 1, 1, 1, 1 );

        public TextureWidget() {
        }
        public TextureWidget( Widget parent ) : base( parent ) {
        }

        public override void Render() {
            base.Render();

            // Without a texture only the base widget is drawn.
            if( TextureMap == null ) return;

            Tao.OpenGl.Gl.glEnable( Tao.OpenGl.Gl.GL_BLEND );
            Tao.OpenGl.Gl.glBlendFunc( Tao.OpenGl.Gl.GL_SRC_ALPHA, Tao.OpenGl.Gl.GL_ONE_MINUS_SRC_ALPHA );
            Tao.OpenGl.Gl.glEnable( Tao.OpenGl.Gl.GL_TEXTURE_2D );
            Tao.OpenGl.Gl.glColor4fv( TextureColor.Array() );
            TextureMap.Bind();
            // Stretched, the texture fills the local area; otherwise one texture pixel maps to one
            // local unit, so a 128 by 32 texture covers 128 by 32 from the origin.
            if( StretchToFit )
                LocalArea.glDrawQuad();
            else {
                Tao.OpenGl.Gl.glBegin( Tao.OpenGl.Gl.GL_QUADS );
                    Tao.OpenGl.Gl.glTexCoord2f( 0.0f, 0.0f ); Tao.OpenGl.Gl.glVertex2f( 0.0f, 0.0f );
                    Tao.OpenGl.Gl.glTexCoord2f( 1.0f, 0.0f ); Tao.OpenGl.Gl.glVertex2f( (float)TextureMap.Width, 0.0f );
                    Tao.OpenGl.Gl.glTexCoord2f( 1.0f, 1.0f ); Tao.OpenGl.Gl.glVertex2f( (float)TextureMap.Width, (float)TextureMap.Height );
                    Tao.OpenGl.Gl.glTexCoord2f( 0.0f, 1.0f ); Tao.OpenGl.Gl.glVertex2f( 0.0f, (float)TextureMap.Height );
                Tao.OpenGl.Gl.glEnd();
            }
            Tao.OpenGl.Gl.glDisable( Tao.OpenGl.Gl.GL_TEXTURE_2D );
        }
	}
}
