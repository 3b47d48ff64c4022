/*
 * Morphs one texture into another by warping a loaded grid mesh while cross-fading. LoadFile reads
 * matching source and destination grids, and Draw returns early until a grid exists. Each frame
 * the source texture is drawn with its grid pushed pos of the way toward the destination. The
 * destination texture is then drawn with its grid pulled 1−pos back toward the source, at alpha
 * pos. Both meshes therefore line up at every pos.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using Talnetec.Core;
using Talnetec.Core.Wot;
using System.Runtime.Serialization;
using System.IO;


namespace Talnetec.Effects
{
    public class Morpher : Effect
    {
        private Parser m_pos = new Parser("1");
        public Texture m_source = null;
        public Texture m_dest = null;

        [Parameter]
        public Texture source { get { return m_source; } set { m_source = value; } }
        [Parameter]
        public Texture dest { get { return m_dest; } set { m_dest = value; } }
        [DefaultValue(typeof(Parser), "t"), Parameter]
        public Parser pos { get { return m_pos; } set { m_pos = value; } }

        private string m_filename;
        [DefaultValue(typeof(string), ""), Parameter]
        public string filename
        {
            get
            {
                return m_filename;
            }
            set
            {
                LoadFile(value);
                m_filename = value;
            }
        }

        [Serializable]
        public struct Vertex2
        {
            public double x;
            public double y;
        }

        public Vertex2[,] GridSource;
        public Vertex2[,] GridDestination;

        public Morpher() : base() { }

        public override void Initialize()
        {
        }

        /// <summary>
        /// Reads two Int32 values, width then height. Then it reads width*height source points,
        /// each as x and y doubles, row by row with x changing fastest, followed by the same layout
        /// for the destination. The new arrays are assigned before reading, so an exception partway
        /// through leaves them partly filled. Only SerializationException is traced; other
        /// exceptions, such as a missing file or a short read, pass up unchanged.
        /// </summary>
        public void LoadFile(string filename)
        {
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    BinaryReader reader = new BinaryReader(fs);
                    int w = reader.ReadInt32();
                    int h = reader.ReadInt32();

                    GridSource = new Vertex2[w, h];
                    GridDestination = new Vertex2[w, h];
                    for (int y = 0; y < h; y++)
                        for (int x = 0; x < w; x++)
                        {
                            GridSource[x, y].x = reader.ReadDouble();
                            GridSource[x, y].y = reader.ReadDouble();
                        }
                    for (int y = 0; y < h; y++)
                        for (int x = 0; x < w; x++)
                        {
                            GridDestination[x, y].x = reader.ReadDouble();
                            GridDestination[x, y].y = reader.ReadDouble();
                        }

                }
                catch (SerializationException e)
                {
                    console.TraceInformation("Failed to deserialize. Reason: " + e.Message);
                    throw;
                }
                finally
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Draws one triangle strip for each pair of adjacent rows, with 2*width vertices per
        /// strip, so a grid under 2 rows draws nothing. Texture coordinates come from gridSource,
        /// and both grids must have at least gridSource's size.
        /// </summary>
        public void DrawGrid(double n, Vertex2[,] gridSource, Vertex2[,] gridDestination)
        {
            for (int y = 0; y < gridSource.GetLength(1) - 1; y++)
            {
                GL.Begin(BeginMode.TriangleStrip);
                for (int x = 0; x < gridSource.GetLength(0); x++)
                {
                    GL.TexCoord2(gridSource[x, y].x, gridSource[x, y].y);
                    GL.Vertex2(interpolate(gridSource[x, y].x, gridDestination[x, y].x, n), interpolate(gridSource[x, y].y, gridDestination[x, y].y, n));

                    GL.TexCoord2(gridSource[x, y + 1].x, gridSource[x, y + 1].y);
                    GL.Vertex2(interpolate(gridSource[x, y + 1].x, gridDestination[x, y + 1].x, n), interpolate(gridSource[x, y + 1].y, gridDestination[x, y + 1].y, n));
                }
                GL.End();
            }
        }

        /// <summary>
        /// Linear blend: c = 0 gives a and c = 1 gives b, for example 0.2 + (0.6 − 0.2) * 0.25 =
        /// 0.3.
        /// </summary>
        public double interpolate(double a, double b, double c)
        {
            return a + (b - a) * c;
        }

        public override object Draw()
        {
            // Nothing is drawn until a grid file has been loaded.
            if (GridSource == null) return 0;
            m_pos.SetVar('t', Timer);

		    GL.PushMatrix();
		    GL.LoadIdentity();
		    GL.Enable(EnableCap.Texture2D);
		    GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
		    GL.Enable(EnableCap.Blend);
            GL.Disable(EnableCap.DepthTest);
            GL.Color4(1.0, 1.0, 1.0, 0.9);

            // Replaces the colour set just above, so the source pass draws at almost full opacity.
            GL.Color4(1.0, 1.0, 1.0, 0.9999999999995);
		    m_source.Bind();

            float pos = m_pos.Get();

            DrawGrid(pos, GridSource, GridDestination);

		    m_dest.Bind();

            GL.Color4(1.0f, 1.0f, 1.0f, pos);

            // A point at 0.2 in the source and 0.6 in the destination lands at 0.3 in both passes
            // when pos is 0.25, since 0.6 + (0.2 − 0.6) * 0.75 = 0.3.
            DrawGrid(1 - pos, GridDestination, GridSource);


		    GL.PopMatrix();

            return 0;
        }
    }

}
