/*
 * Initialize builds a 20-point unit circle in the XY plane and stores it in a vertex buffer. Draw
 * only applies the blend setting and returns null; it issues no draw calls.
 */
using System;
using Talnetec.Core.Engine3d;
using Talnetec.Core;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Effects
{
    public class Line : Effect
    {
        private Talnetec.Core.Engine3d.VertexBuffer vbo;
        private Talnetec.Core.Engine3d.VertexPN[] verts = new Talnetec.Core.Engine3d.VertexPN[20];

        public override void Initialize()
        {
            vbo = new Talnetec.Core.Engine3d.VertexBuffer();
            for (int step = 0; step < verts.Length; step++)
            {
                // Points are spaced evenly around the circle, for example step 5 gives angle π/2
                // and the point (0, 1).
                double angle = ((double)step / (double)verts.Length) * (Math.PI * 2f);
                double z = Math.Cos(angle);
                double y = Math.Sin(angle);
                verts[step].position.X = (float)z;
                verts[step].position.Y = (float)y;
                verts[step].position.Z = (float)0;
            }

            vbo.SetData(verts);
        }

        public override object Draw()
        {
            setBlend();
            return null;
        }

    }
}
