/*
 * Defines three blittable vertex layouts: position only, position plus normal, and position,
 * normal and one texture coordinate. Each implements IVertex. Stride, HasPosition, HasNormal and
 * NumTexCoords tell VertexBuffer how to set the attribute pointers. VertexBuffer computes offsets
 * in the order position, normal, texcoords, so field order here must stay the same. Accessors for
 * attributes a layout does not store throw NotImplementedException.
 */
using OpenTK;
using System.Runtime.InteropServices;

namespace Talnetec.Core.Engine3d
{
    public struct VertexP : IVertex
    {
        public Vector3 position;
        /// <summary>
        /// Computed once per type from the marshalled struct size; with a 12-byte Vector3 this is
        /// 12 bytes.
        /// </summary>
        static readonly int stride = Marshal.SizeOf(default(VertexP));

        public override string ToString()
        {
            return string.Format("v({0}, {1}, {2})", position.X, position.Y, position.Z);
        }

        public int Stride { get { return stride; } }

        public bool HasNormal { get { return false; } }
        public bool HasPosition { get { return true; } }
        public int NumTexCoords { get { return 0; } }

        public Vector3 Position { get { return position; } set { position = value; } }
        /// <summary>
        /// VertexP stores no normal or texcoords, so these accessors throw instead of returning a
        /// default.
        /// </summary>
        public Vector3 Normal { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord0 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord1 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord2 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord3 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    }

    /// <summary>
    /// Position followed by normal; VertexBuffer expects the normal 12 bytes in.
    /// </summary>
    public struct VertexPN : IVertex
    {
        public Vector3 position;
        public Vector3 normal;

        /// <summary>
        /// Two Vector3 fields give 24 bytes.
        /// </summary>
        static readonly int stride = Marshal.SizeOf(default(VertexPN));

        public override string ToString()
        {
            return string.Format("v({0}, {1}, {2}) n({3}, {4}, {5}) ", position.X, position.Y, position.Z,normal.X,normal.Y,normal.Z);
        }

        public int Stride { get { return stride; } }

        public bool HasNormal { get { return true; } }
        public bool HasPosition { get { return true; } }
        public int NumTexCoords { get { return 0; } }

        public Vector3 Position { get { return position; } set { position = value; } }
        public Vector3 Normal { get { return normal; } set { normal = value; } }
        /// <summary>
        /// Every texcoord accessor throws, which matches NumTexCoords being 0.
        /// </summary>
        public Vector2 TexCoord0 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord1 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord2 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord3 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    }

    /// <summary>
    /// The only layout VertexBuffer.Load produces. Its field order matches the file's record order.
    /// </summary>
    public struct VertexPNT : IVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector2 texcoord0;

        /// <summary>
        /// 12 + 12 + 8 gives 32 bytes, the per-vertex record size that Load reads.
        /// </summary>
        static readonly int stride = Marshal.SizeOf(default(VertexPNT));

        public override string ToString()
        {
            return string.Format("v({0}, {1}, {2}) n({3}, {4}, {5}) t0({6}, {7})", position.X, position.Y, position.Z,normal.X,normal.Y,normal.Z,texcoord0.X,texcoord0.Y);
        }

        public int Stride { get { return stride; } }

        public bool HasNormal { get { return true; } }
        public bool HasPosition { get { return true; } }
        /// <summary>
        /// One texcoord set, so VertexBuffer sets up only texture unit 0; TexCoord1 to TexCoord3
        /// throw.
        /// </summary>
        public int NumTexCoords { get { return 1; } }

        public Vector3 Position { get { return position; } set { position = value; } }
        public Vector3 Normal { get { return normal; } set { normal = value; } }
        public Vector2 TexCoord0 { get { return texcoord0; } set { texcoord0 = value; } }
        public Vector2 TexCoord1 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord2 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
        public Vector2 TexCoord3 { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    }
}
