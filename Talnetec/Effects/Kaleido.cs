/*
 * Draws a kaleidoscope: a fan of Facetten triangular wedges around the view center, each cut from
 * the same bound texture. Initialize must run first, because it creates the GL vertex buffer that
 * Draw refills every frame. Each frame, Draw evaluates the colour, alpha, zoom and rotation
 * expressions against Timer and rebuilds the vertices in vertexData. It uploads only the used part
 * of the array and draws it as plain triangles. Every other wedge reverses the direction of its
 * texture coordinates, so neighbouring wedges show mirrored copies.
 */
using System;
using Talnetec.Core;
using Talnetec.Core.Wot;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.ComponentModel;
using System.Xml.Serialization;
using Talnetec.Core.Engine3d;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Effects
{
    public class Kaleido : Effect
    {
        private Parser red = new Parser("1");
        private Parser green = new Parser("1");
        private Parser blue = new Parser("1");
        private int m_facetten = 10;
        private Parser m_rotation = new Parser("t");
        private Parser m_alpha = new Parser("1");
        private Parser m_zoom = new Parser("1");
        private Texture m_texture;
        static readonly int MAX_FACETTEN = 1000;
        /// <summary>
        /// Bytes per vertex: four floats, an x,y position followed by a u,v texture coordinate.
        /// </summary>
        static readonly int strideInBytes = 16;


        [DefaultValue(typeof(Parser), "1")]
        [Description("Red value")]
        [Parameter]
        public Parser Red { get { return red; } set { red = value; } }

        [Description("Green value")]
        [Parameter]
        [DefaultValue(typeof(Parser), "1")]
        public Parser Green { get { return green; } set { green = value; } }

        [Parameter]
        [Description("Blue value")]
        [DefaultValue(typeof(Parser), "1")]
        public Parser Blue { get { return blue; } set { blue = value; } }

        [Description("texture")]
        [Parameter]
        public Texture texture { get { return m_texture; } set { m_texture = value; } }

        [Parameter]
        [DefaultValue(10)]
        [Description("# facetten")]
        public int Facetten { get { return m_facetten; } set { m_facetten = Math.Max(1, Math.Min(MAX_FACETTEN, value)); } }

        [DefaultValue(typeof(Parser), "t")]
        [Parameter]
        [Description("Rotation")]
        public Parser Rotation { get { return m_rotation; } set { m_rotation = value; } }

        [DefaultValue(typeof(Parser), "1")]
        [Description("Aplha value")]
        [Parameter]
        public Parser alpha { get { return m_alpha; } set { m_alpha = value; } }

        [Description("Zoom level")]
        [DefaultValue(typeof(Parser), "1")]
        [Parameter]
        public Parser Zoom { get { return m_zoom; } set { m_zoom = value; } }

        /// <summary>
        /// Holds MAX_FACETTEN wedges of three vertices times four floats; Draw rewrites and uploads
        /// only the first Facetten*12 entries.
        /// </summary>
        float[] vertexData = new float[MAX_FACETTEN * 12];
        int vertexBuffer = new int();

        /// <summary>
        /// Allocates the GL buffer once at the full array size, so Draw can update it with
        /// BufferSubData without reallocating; it needs a current GL context.
        /// </summary>
        private void initArrayBuffer()
        {
            GL.GenBuffers(1, out vertexBuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
            GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)(vertexData.Length * sizeof(float)),
                          vertexData, BufferUsageHint.StaticDraw);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
        }

        public override void Initialize()
        {
            initArrayBuffer();
        }

        public override object Draw()
        {
            // Each expression receives this effect's Timer as 't' before it is evaluated below.
            m_zoom.SetVar('t', Timer);
            m_rotation.SetVar('t', Timer);
            m_alpha.SetVar('t', Timer);
            red.SetVar('t', Timer);
            green.SetVar('t', Timer);
            blue.SetVar('t', Timer);

            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();
            // Multiplied onto the freshly reset modelview matrix, this swaps left/right and
            // top/bottom and maps y by the configured aspect ratio; the projection matrix is only
            // saved and restored.
            GL.Ortho(1.0, -1, 1.0 / Configuration.get().AspectRatio, -1.0 / Configuration.get().AspectRatio, 100, -100.0);
            m_texture.Bind(0);
            GL.Enable(EnableCap.Texture2D);
            setBlend();
            float rot = m_rotation.Get();

            GL.Color4(red.Get(), green.Get(), blue.Get(), m_alpha.Get());

            // Angle of one wedge, for example 2π/10 ≈ 0.628 radians at the default 10 facets.
            float dhoek = ((float)Math.PI * 2f) / m_facetten;
            float up = 1;
            float zm = m_zoom.Get();
            for (int i = 0; i < m_facetten; i++)
            {
                float hoek = (float)dhoek * i;
                float rotX = (float)(Math.Cos((double)rot)) * zm;
                float rotY = (float)(Math.Sin((double)rot)) * zm;
                // Wedge tip at the screen center, textured at the zoomed rotation point (cos rot,
                // sin rot) * zoom.
                vertexData[i * 12 + 0] = 0;
                vertexData[i * 12 + 1] = 0;
                vertexData[i * 12 + 2] = (float)rotX;
                vertexData[i * 12 + 3] = (float)rotY;

                // The two rim corners lie at radius 1.5, at angles hoek and hoek+dhoek; their
                // texture coordinates lie one unit from the tip, at angles rot−dhoek*up and
                // rot+dhoek*up.
                vertexData[i * 12 + 4] = (float)Math.Cos(hoek) * 1.5f;
                vertexData[i * 12 + 5] = (float)Math.Sin(hoek) * 1.5f;

                vertexData[i * 12 + 6] = (float)(Math.Cos(-dhoek * up + rot)) + rotX;
                vertexData[i * 12 + 7] = (float)(Math.Sin(-dhoek * up + rot)) + rotY;

                vertexData[i * 12 + 8] = (float)Math.Cos(hoek + dhoek) * 1.5f;
                vertexData[i * 12 + 9] = (float)Math.Sin(hoek + dhoek) * 1.5f;

                vertexData[i * 12 + 10] = (float)(Math.Cos(dhoek * up + rot)) + rotX;
                vertexData[i * 12 + 11] = (float)(Math.Sin(dhoek * up + rot)) + rotY;

                // Flipping the sign swaps which rim corner gets which texture direction, mirroring
                // every second wedge.
                up = -up;
            }

            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
            // These offsets point into the buffer bound just above: position at byte 0, texture
            // coordinate at byte 8.
            GL.VertexPointer(2, VertexPointerType.Float, strideInBytes, 0 * sizeof(float));
            GL.TexCoordPointer(2, TexCoordPointerType.Float, strideInBytes, 2 * sizeof(float));
            GL.BufferSubData(BufferTarget.ArrayBuffer, (IntPtr)(0), (IntPtr)(m_facetten * 12 * sizeof(float)), vertexData);
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.TextureCoordArray);
            // Three vertices per wedge, so 10 facets draw 30 vertices from 120 uploaded floats.
            GL.DrawArrays(BeginMode.Triangles, 0, m_facetten * 3);
            GL.DisableClientState(ArrayCap.VertexArray);
            GL.DisableClientState(ArrayCap.TextureCoordArray);

            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            // Restores both matrices saved at the start, in the same modes they were pushed in.
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();
            GL.Disable(EnableCap.Texture2D);
            return 0;
        }
    }
}
