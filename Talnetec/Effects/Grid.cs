/*
 * Builds a fixed W by H mesh of vertices that covers the unit square, uploads the mesh and its
 * triangle indices to OpenGL buffers, and redraws it each frame with per-vertex texture
 * coordinates and colours taken from user expressions. The constructor fills both arrays and
 * creates the buffers, so it needs a current GL context. Update evaluates the six Parser
 * properties at every grid point into vertexData. Draw then copies that array into the vertex
 * buffer and draws the indexed triangles under a 0..1 orthographic projection. If Update has not
 * run, Draw shows the constructor's values: texture coordinates equal to the positions, in plain
 * white.
 */
using System;
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;
using System.ComponentModel;

namespace Talnetec.Effects
{
    public class Grid : Effect
    {
        /// <summary>
        /// The field order must match the pointer setup in Draw: position at byte offset 0, texture
        /// coordinate at 8 and colour at 16, with a stride of 32 (eight 4-byte floats).
        /// </summary>
        private struct Vertex
        {
            public float x;
            public float y;
            public float u;
            public float v;
            public float r;
            public float g;
            public float b;
            public float a;
            /// <summary>
            /// This value is kept by hand, so adding or removing a field means changing it and the
            /// offsets in Draw together.
            /// </summary>
            public static int SizeInBytes = 32;
        };
        /// <summary>
        /// 32 by 18 vertices give 576 vertices and 31 by 17 = 527 cells, and the largest index,
        /// 575, fits in the ushort element type.
        /// </summary>
        static readonly int W = 32;
        static readonly int H = 18;
        int vertexBuffer;
        int elementBuffer;


         Parser uParser;
         [Parameter, DefaultValue(typeof(Parser), "x"), Description("texture u coordinate")]
         public Parser u { get { return uParser; } set { uParser = value; } }
         Parser vParser;
         [Parameter, DefaultValue(typeof(Parser), "y"), Description("texture v coordinate")]
         public Parser v { get { return vParser; } set { vParser = value; } }
         Parser redParser;
         [Parameter, DefaultValue(typeof(Parser), "1"), Description("Red")]
         public Parser red { get { return redParser; } set { redParser = value; } }
         Parser greenParser;
         [Parameter, DefaultValue(typeof(Parser), "1"), Description("Green")]
         public Parser green { get { return greenParser; } set { greenParser = value; } }
         Parser blueParser;
         [Parameter, DefaultValue(typeof(Parser), "1"), Description("Blue")]
         public Parser blue { get { return blueParser; } set { blueParser = value; } }
         Parser alphaParser;
         [Parameter, DefaultValue(typeof(Parser), "1"), Description("alpha")]
         public Parser alpha { get { return alphaParser; } set { alphaParser = value; } }
         Texture textureObject;
         [Parameter, Description("texture object")]
         public Texture texture { get { return textureObject; } set { textureObject = value; } }
        /// <summary>
        /// Each cell takes six indices for its two triangles, so the array holds 527 * 6 = 3162
        /// indices.
        /// </summary>
        ushort[] elementData = new ushort[(W - 1) * (H - 1) * 6];
        Vertex[] vertexData = new Vertex[W * H];

        public string Name = "Grid";

        public Grid()
        {
            u = new Parser("x");
            v = new Parser("y");
            red = new Parser("1");
            green = new Parser("1");
            blue = new Parser("1");
            alpha = new Parser("1");

            // The vertices are stored in row-major order, index = y * W + x, and Update walks the
            // array in the same order.
            int index = 0;
            for (int y = 0; y < H; ++y)
                for (int x = 0; x < W; ++x)
                {
                    // Dividing by W - 1 puts the last column exactly at 1.0; for example, x = 31
                    // gives 31 / 31.
                    vertexData[index].x = (float)x / (float)(W - 1);
                    vertexData[index].y = (float)y / (float)(H - 1);
                    vertexData[index].u = (float)x / (float)(W - 1);
                    vertexData[index].v = (float)y / (float)(H - 1);
                    vertexData[index].r = 1;
                    vertexData[index].g = 1;
                    vertexData[index].b = 1;
                    vertexData[index].a = 1;
                    ++index;
                }

            // vertexPosition counts cells, not vertices. A row of cells is W - 1 wide but a row of
            // vertices is W wide, so the base vertex is (cell / (W - 1)) * W + cell % (W - 1),
            // which skips the last vertex of each row.
            ushort vertexPosition = 0;
            for (int i = 0; i < elementData.Length / 6; ++i)
            {
                // The two triangles are (base, base + W, base + 1) and (base + 1, base + W, base +
                // W + 1). Cell 31 is row 1, column 0, so its base is 32 and its indices are 32,
                // 64, 33, 33, 64, 65.
                elementData[i * 6] =
                    (ushort)(((vertexPosition / (W - 1)) * (W)) + (vertexPosition % (W - 1)));
                elementData[i * 6 + 1] =
                    (ushort)(((vertexPosition / (W - 1)) * (W)) + (vertexPosition % (W - 1)) + (W));
                elementData[i * 6 + 2] =
                    (ushort)(((vertexPosition / (W - 1)) * (W)) + (vertexPosition % (W - 1)) + 1);
                elementData[i * 6 + 3] =
                    (ushort)(((vertexPosition / (W - 1)) * (W)) + (vertexPosition % (W - 1)) + 1);
                elementData[i * 6 + 4] =
                    (ushort)(((vertexPosition / (W - 1)) * (W)) + (vertexPosition % (W - 1)) + (W));
                elementData[i * 6 + 5] =
                    (ushort)(((vertexPosition / (W - 1)) * (W)) + (vertexPosition % (W - 1)) + 1 + (W));
                ++vertexPosition;
            }

            // create and fill the vertex buffer
            GL.GenBuffers(1, out vertexBuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
            // StreamDraw suits this buffer because Draw overwrites all of it every frame, while
            // the element buffer below never changes after the constructor.
            GL.BufferData<Vertex>(BufferTarget.ArrayBuffer,
                (IntPtr)(vertexData.Length * Vertex.SizeInBytes),
                vertexData, BufferUsageHint.StreamDraw);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            // create and fill the element buffer
            GL.GenBuffers(1, out elementBuffer);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, elementBuffer);
            GL.BufferData(BufferTarget.ElementArrayBuffer,
                (IntPtr)(elementData.Length * sizeof(ushort)),
                elementData, BufferUsageHint.StaticDraw);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, 0);
        }

        public override object Update()
        {
            // Slot 0 gets the timer, slot 2 the current row value and slot 1 the column value. All
            // three are set before each Get, so every expression sees the same inputs.
            u.SetVar(0, Timer);
            v.SetVar(0, Timer);
            alpha.SetVar(0, Timer);
            red.SetVar(0, Timer);
            green.SetVar(0, Timer);
            blue.SetVar(0, Timer);
            int vertex_count = 0;

            // Only u, v and the colour channels are rewritten here, and the x and y positions keep
            // the values the constructor set.
            for (float y = 0; y < 1.0f; y += (1.0f / H))
            {
                u.SetVar(2, y);
                v.SetVar(2, y);
                alpha.SetVar(2, y);
                red.SetVar(2, y);
                blue.SetVar(2, y);
                green.SetVar(2, y);
                for (float x = 0; x < 1.0f; x += (1.0f / W))
                {
                    u.SetVar(1, x);
                    v.SetVar(1, x);
                    alpha.SetVar(1, x);
                    red.SetVar(1, x);
                    blue.SetVar(1, x);
                    green.SetVar(1, x);
                    vertexData[vertex_count].u = u.Get();
                    vertexData[vertex_count].v = v.Get();
                    vertexData[vertex_count].r = red.Get();
                    vertexData[vertex_count].g = green.Get();
                    vertexData[vertex_count].b = blue.Get();
                    vertexData[vertex_count].a = alpha.Get();
                    vertex_count++;
                }
            }
            return base.Update();
        }

        public override object Draw()
        {
            setBlend();

            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            // This maps the unit-square vertex positions onto the viewport, and both pushed
            // matrices are popped at the end so the caller's projection and modelview come back.
            GL.Ortho(0.0f, 1.0, 0.0f, 1.0, -100.0f, 100.0f);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();

            texture.Bind();
            GL.Enable(EnableCap.Texture2D);
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
            // The size matches the BufferData allocation in the constructor, so the whole array
            // replaces the buffer contents.
            GL.BufferSubData(BufferTarget.ArrayBuffer, IntPtr.Zero,
                (IntPtr)(vertexData.Length * Vertex.SizeInBytes), vertexData);
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.TextureCoordArray);
            GL.EnableClientState(ArrayCap.ColorArray);
            // Because an ArrayBuffer is bound, the offsets 0, 8 and 16 are read as byte positions
            // in that buffer, not as client memory addresses.
            GL.VertexPointer(2, VertexPointerType.Float,
                Vertex.SizeInBytes, (IntPtr)0);
            GL.TexCoordPointer(2, TexCoordPointerType.Float,
                Vertex.SizeInBytes, (IntPtr)(8));
            GL.ColorPointer(4, ColorPointerType.Float,
                Vertex.SizeInBytes, (IntPtr)(16));
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, elementBuffer);

            // The count passed here is the number of indices (3162), not the number of triangles.
            GL.DrawElements(BeginMode.Triangles, elementData.Length,
                DrawElementsType.UnsignedShort, IntPtr.Zero);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, 0);
            GL.DisableClientState(ArrayCap.VertexArray);
            GL.DisableClientState(ArrayCap.TextureCoordArray);
            GL.DisableClientState(ArrayCap.ColorArray);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();

            return null;
        }
    }
}
