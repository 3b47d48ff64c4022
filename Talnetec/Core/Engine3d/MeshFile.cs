/*
 * Int3 holds three integers with a bracketed ToString. TriFace stores per-face index arrays for
 * vertices and normals, plus a two-dimensional array of texture-coordinate indices.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using Talnetec.Core.SceneGraph;

namespace Talnetec.Core.Engine3d {
    public class Int3 {
        public int X;
        public int Y;
        public int Z;
        public Int3(int x, int y, int z) {
            X = x;
            Y = y;
            Z = z;
        }

        public override string ToString() {
            return "(" + X + ", " + Y + ", " + Z + ")";
        }
    }

    public class TriFace {
        public int[] Vertex;
        public int[] Normal;
        public int[,] TexCoord;
    }
}
