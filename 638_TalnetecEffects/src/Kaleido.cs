/*
 * Draws a kaleidoscope: a fan of textured triangles around the view centre, each sampling a wedge
 * of one texture, mirrored on every other triangle. Draw feeds timer into variable 0 of the
 * rotation, alpha and zoom parsers, then evaluates them to move the texture window and set the
 * vertex alpha. The current matrix is pushed and popped around the drawing, and afterwards
 * texturing is turned off while blending stays on.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using System.ComponentModel;

namespace Talnetec.Effects
{
    public class Kaleido : Talnetec.Core.Effect
    {
        private int m_facetten = 0;
        private Core.Texture m_texture;

        private Core.Parser m_rotation = new Core.Parser("t");
        private Core.Parser m_alpha = new Core.Parser("1");
        private Core.Parser m_zoom = new Core.Parser("1");
        /// <summary>
        /// Passed to each parser as variable 0 on every Draw call, so set it from outside before
        /// drawing.
        /// </summary>
        public float timer = 0;

        [Talnetec.Core.Parameter]
        [Description("texture")]
        public Core.Texture texture
        {
            get
            {
                return m_texture;
            }
            set
            {
                m_texture = value;
            }
        }

        [Description("texture")]
        [Talnetec.Core.Parameter]
        public int Facetten
        {
            get
            {
                return m_facetten;
            }
            set
            {
                m_facetten = value;
            }
        }
        [Description("texture")]
        [Talnetec.Core.Parameter]
        public Core.Parser Rotation
        {
            get
            {
                return m_rotation;
            }
            set
            {
                m_rotation = value;
            }
        }
        [Description("texture")]
        [Talnetec.Core.Parameter]
        public Core.Parser alpha
        {
            get
            {
                return m_alpha;
            }
            set
            {
                m_alpha = value;
            }
        }
        [Description("texture")]
        [Talnetec.Core.Parameter]
        public Core.Parser Zoom
        {
            get
            {
                return m_zoom;
            }
            set
            {
                m_zoom = value;
            }
        }

        public override object Draw()
        {
            m_rotation.SetVar(0, (float)timer);
            m_alpha.SetVar(0, (float)timer);
            m_zoom.SetVar(0, (float)timer);
            GL.PushMatrix();
            GL.LoadIdentity();
            // Left 1 and right -1 (and likewise bottom and top) flip both axes, mapping x and y
            // from -1 to 1 across the viewport.
            GL.Ortho(1.0, -1.0, 1.0,  -1.0, 100.0, -100.0);
            m_texture.Bind(0);
            GL.Enable(EnableCap.Texture2D); //enable 2d texturing
            GL.Enable(EnableCap.Blend); //enable alpha blending
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha); //set our blending function

            float rotation = m_rotation.Calculate();
            float zoom = m_zoom.Calculate();

            GL.Begin(BeginMode.Triangles);

            if (m_alpha != null)
            {
                float alpha = m_alpha.Calculate();
                GL.Color4(1f, 1f, 1f, alpha);
            }
            else
            {
                GL.Color4(1.0, 1.0, 1.0, 0.9);
            }


            // Angle of one facet: with Facetten 6 it is π/3, so six triangles close the circle.
            // Facetten must be positive for the loop to step through the circle.
            float ein = (float)(Math.PI * 2 / m_facetten);
            float xs = 1;
            for (float rad = 0; rad < Math.PI * 2; rad += ein)
            {
                // The texture centre circles the origin at radius zoom, following rotation, and
                // every triangle samples around this same centre.
                float midx = (float)Math.Cos(rotation) * zoom;
                float midy = (float)Math.Sin(rotation) * zoom;
                GL.TexCoord2(midx, midy);
                GL.Vertex2(0, 0);
                GL.TexCoord2(Math.Cos(-ein * xs + rotation) + midx, Math.Sin(-ein * xs + rotation) + midy);
                // Outer vertices sit at radius 1.5, beyond the corner distance of about 1.414, so
                // the fan covers the whole view.
                GL.Vertex2(Math.Cos(rad) * 1.5, Math.Sin(rad) * 1.5);
                GL.TexCoord2(Math.Cos(ein * xs + rotation) + midx, Math.Sin(ein * xs + rotation) + midy);
                GL.Vertex2(Math.Cos(rad + ein) * 1.5, Math.Sin(rad + ein) * 1.5);
                // Flipping xs swaps the two outer texture angles, rotation-ein and rotation+ein,
                // on alternate triangles, which mirrors neighbouring facets.
                xs = xs == 1 ? -1 : 1;

            }




            GL.End();
            GL.PopMatrix();
            GL.Disable(EnableCap.Texture2D); //disable 2d texturing
            return 0;
        }

    }
}
