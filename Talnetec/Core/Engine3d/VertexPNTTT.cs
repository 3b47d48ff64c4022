/*
 * Interleaved vertex with a position, a normal and three 2D texture coordinates, exposed through
 * IVertex along with its stride and channel count. The fields are public and sequential, so their
 * order fixes the memory layout, and each property reads or writes one field. Stride is measured
 * once from the struct's marshalled size.
 */
using OpenTK;
using System;
using System.Runtime.InteropServices;

namespace Talnetec.Core.Engine3d
{
    public struct VertexPNTTT : IVertex
    {
        public override string ToString()
        {
            // Formats all fields for logging, with the three texture channels shown as t0, t1 and
            // t2.
            return string.Format("v({0}, {1}, {2}) n({3}, {4}, {5}) t0({6}, {7}) t1({8}, {9}) t2({10}, {11})", position.X, position.Y, position.Z, normal.X, normal.Y, normal.Z, texcoord0.X, texcoord0.Y, texcoord1.X, texcoord1.Y, texcoord2.X, texcoord2.Y);
        }

        /// <summary>
        /// Marshal.SizeOf of a default instance: 12 for position, 12 for normal and 8 for each of
        /// three Vector2s, 48 bytes per vertex.
        /// </summary>
        private static readonly int stride = Marshal.SizeOf(default(VertexPNTTT));

        #region ivertex members
        public int Stride { get { return stride; } }
        public bool HasNormal { get { return true; } }
        public bool HasPosition { get { return true; } }
        /// <summary>
        /// Three, matching texcoord0, texcoord1 and texcoord2.
        /// </summary>
        public int NumTexCoords { get { return 3; } }
        #endregion

        #region variables;
        /// <summary>
        /// Field order defines offsets: position 0, normal 12, texcoord0 24, texcoord1 32,
        /// texcoord2 40.
        /// </summary>
        public Vector3 position;
        public Vector3 normal;
        public Vector2 texcoord0;
        public Vector2 texcoord1;
        public Vector2 texcoord2;
        #endregion
        #region gettersetters
        #region ivertex members

        public Vector3 Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }

        public Vector3 Normal
        {
            get
            {
                return normal;
            }
            set
            {
                normal = value;
            }
        }

        public Vector2 TexCoord0
        {
            get
            {
                return texcoord0;
            }
            set
            {
                texcoord0 = value;
            }
        }

        public Vector2 TexCoord1
        {
            get
            {
                return texcoord1;
            }
            set
            {
                texcoord1 = value;
            }
        }

        /// <summary>
        /// The third texture channel; the setter writes texcoord2 of this instance only, since the
        /// struct is copied by value.
        /// </summary>
        public Vector2 TexCoord2
        {
            get
            {
                return texcoord2;
            }
            set
            {
                texcoord2 = value;
            }
        }

        public Vector2 TexCoord3
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion
        #endregion
    }
}
