/*
 * Draws one textured quad, placed in a 1920×1080 unit space by the expression-driven position,
 * pivot, three rotations, size and texture window, with an optional guide line. Each vector or
 * scalar parameter is evaluated against Timer while drawing. The current matrix is pushed on entry
 * and popped before returning.
 */
using Talnetec.Core;
using Talnetec.Core.Wot;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.ComponentModel;
using System.Xml.Serialization;


namespace Talnetec.Effects
{
    public class Layer : Effect
    {
        /// <summary>
        /// Equal to the orthographic extent set in Draw, so a quad of this size at pos 0 fills the
        /// view.
        /// </summary>
        private ParserVector2 size = new ParserVector2("1920;1080");

        private ParserVector2 pos = new ParserVector2("0", "0");
        private ParserVector2 pivot = new ParserVector2("0", "0");
        private ParserVector2 uv = new ParserVector2("0", "0");
        private ParserVector2 uvSize = new ParserVector2("1;1");

        private Parser m_rotateX = new Parser("0");
        private Parser m_rotateY = new Parser("0");
        private Parser m_rotateZ = new Parser("0");

        private Parser m_alpha = new Parser("1");
        private bool draw_helperline = false;

        [Parameter]
        public bool Draw_helperline { get { return draw_helperline; } set { draw_helperline = value; } }
        public Texture m_texture = null;

        /// <summary>
        /// These write-only setters replace a single component of the matching vector, for example
        /// x sets pos.X and leaves pos.Y unchanged.
        /// </summary>
        public Parser x { set { pos.X = value; } }
        public Parser y { set { pos.Y = value; } }
        public Parser height { set { size.Y = value; } }
        public Parser width { set { size.X = value; } }
        public Parser u { set { uv.X = value; } }
        public Parser v { set { uv.Y = value; } }
        public Parser uScale { set { uvSize.X = value; } }
        public Parser vScale { set { uvSize.Y = value; } }

        [Parameter]
        public ParserVector2 Size { get { return size; } set { size = value; } }
        [Parameter]
        public ParserVector2 Pos { get { return pos; } set { pos = value; } }
        [Parameter]
        public ParserVector2 Pivot { get { return pivot; } set { pivot = value; } }
        [Parameter]
        public ParserVector2 UV { get { return uv; } set { uv = value; } }

        [DefaultValue(typeof(Parser), "0")]
        [Parameter]
        public Parser rotateX { get { return m_rotateX; } set { m_rotateX = value; } }
        [Parameter]
        [DefaultValue(typeof(Parser), "0")]
        public Parser rotateY { get { return m_rotateY; } set { m_rotateY = value; } }
        [Parameter]
        [DefaultValue(typeof(Parser), "0")]
        public Parser rotateZ { get { return m_rotateZ; } set { m_rotateZ = value; } }

        [Parameter]
        public ParserVector2 UVSize { get { return uvSize; } set { uvSize = value; } }

        [DefaultValue(typeof(Parser), "1")]
        [Parameter]
        public Parser alpha { get { return m_alpha; } set { m_alpha = value; } }
        [Parameter]
        public Texture texture { get { return m_texture; } set { m_texture = value; } }

        public override void Initialize()
        {
        }

        public override object Draw()
        {
            m_alpha.SetVar('t', Timer);
            m_rotateX.SetVar('t', Timer);
            m_rotateY.SetVar('t', Timer);
            m_rotateZ.SetVar('t', Timer);
            GL.Disable(EnableCap.DepthTest);
            GL.PushMatrix();
            GL.LoadIdentity();
            // Center-origin space 1920 units wide and 1080 high, built on the current matrix after
            // it is reset.
            GL.Ortho((double)-960, (double)960, (double)-540, (double)540, -1, 1);
            // GL applies these in reverse order to the vertices: the quad is first shifted by pos,
            // then rotated about X, Y and Z, then moved to pivot, so rotation turns around the
            // pivot point.
            GL.Translate(pivot.Get(Timer).X, pivot.Get(Timer).Y, 0);
            GL.Rotate(m_rotateX.Get(Timer), 1, 0, 0);
            GL.Rotate(m_rotateY.Get(Timer), 0, 1, 0);
            GL.Rotate(m_rotateZ.Get(Timer), 0, 0, 1);
            GL.Translate(pos.Get(Timer).X, pos.Get(Timer).Y, 0);

            setBlend();
            GL.Disable(EnableCap.DepthTest);
            // A null alpha expression falls back to a fixed alpha of 0.9.
            if (m_alpha != null) GL.Color4(1f, 1f, 1f, m_alpha.Get(Timer));
            else GL.Color4(1.0, 1.0, 1.0, 0.9);
            double u = UV.Get(Timer).X;
            double v = UV.Get(Timer).Y;
            double uSize = uvSize.Get(Timer).X;
            double vSize = uvSize.Get(Timer).Y;
            m_texture.Bind(0);
            GL.Enable(EnableCap.Texture2D);
            GL.Begin(BeginMode.Quads);
            // Corners run top-left, top-right, bottom-right, bottom-left; the top edge samples
            // v+vSize and the bottom edge samples v, so uv (0,0) with uvSize (1,1) shows the whole
            // texture.
            GL.TexCoord2(u, vSize + v);
            GL.Vertex2(-size.Get(Timer).X * .5, size.Get(Timer).Y * .5);
            GL.TexCoord2(uSize + u, vSize + v);
            GL.Vertex2(size.Get(Timer).X * .5, size.Get(Timer).Y * .5);
            GL.TexCoord2(uSize + u, v);
            GL.Vertex2(size.Get(Timer).X * .5, -size.Get(Timer).Y * .5);
            GL.TexCoord2(u, v);
            GL.Vertex2(-size.Get(Timer).X * .5, -size.Get(Timer).Y * .5);
            GL.End();

            // draw helperline
            if (draw_helperline)
            {
                GL.Disable(EnableCap.Texture2D);
                GL.LineWidth(3.0f);
                GL.Begin(BeginMode.Lines);
                GL.Vertex2(0, 0);
                GL.Vertex2(-pos.Get(Timer).X, -pos.Get(Timer).Y);
                GL.End();
            }


            // Matches the PushMatrix at the start of Draw.
            GL.PopMatrix();
            return 0;
        }
    }
}
