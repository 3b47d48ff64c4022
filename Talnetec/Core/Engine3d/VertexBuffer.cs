/*
 * Wraps one OpenGL array buffer of interleaved vertices. SetData takes the layout from the vertex
 * struct and uploads the data. Render points the fixed-function client arrays at that layout and
 * draws the triangles instanced. Load reads position/normal/texcoord records from a binary file
 * and passes them to SetData. Render relies on the layout fields that SetData sets, so SetData (or
 * Load) must run first.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Talnetec.Core.Engine3d
{
    public class VertexBuffer
    {
        static TraceSource log = Logger.get("VBO");

        int stride;
        bool hasnormal, hasposition;
        int numtexcoords;
        int id;

        /// <summary>
        /// The GL buffer is created lazily on first access; this needs a current GraphicsContext
        /// and throws if the driver returns id 0.
        /// </summary>
        int Id
        {
            get
            {
                if (id == 0)
                {
                    GraphicsContext.Assert();
                    GL.GenBuffers(1, out id);
                    if (id == 0)
                        throw new Exception("Could not create VBO.");
                }
                return id;
            }
        }

        int dataLength;

        BinaryReader binReader;

        public VertexBuffer()
        {
            
        }

        /// <summary>
        /// The array must hold at least one element, because stride and attribute flags are read
        /// from data[0]; an empty array throws before anything is uploaded.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct, IVertex
        {
            if (data == null) throw new ArgumentNullException("data");
            log.TraceInformation("uploading {0} vertices = {1} triangles", data.Length, data.Length / 3);
            stride = data[0].Stride;
            hasposition = data[0].HasPosition;
            hasnormal = data[0].HasNormal;
            numtexcoords = data[0].NumTexCoords;
            dataLength = data.Length;
            GL.BindBuffer(BufferTarget.ArrayBuffer, Id);
            // The byte size is count times stride; for example, 300 VertexPNT of 32 bytes each
            // upload 9600 bytes.
            GL.BufferData<T>(BufferTarget.ArrayBuffer, (IntPtr)(data.Length * stride), data, BufferUsageHint.StaticDraw);
        }

        /// <summary>
        /// Draws all dataLength vertices as a triangle list count times, using ARB instancing.
        /// </summary>
        public void Render(int count)
        {
            GL.EnableClientState(ArrayCap.VertexArray);
            GL.EnableClientState(ArrayCap.NormalArray);
            GL.EnableClientState(ArrayCap.TextureCoordArray);
            GL.BindBuffer(BufferTarget.ArrayBuffer, Id);

            // Offsets must follow the field order of the vertex structs. For VertexPNT this gives
            // position at 0, normal at 12 and texcoord0 at 24.
            int offset = 0;
            if (hasposition)
            {
                GL.VertexPointer(3, VertexPointerType.Float, stride, new IntPtr(0));
                offset += Vector3.SizeInBytes;
            }
            if (hasnormal)
            {
                GL.NormalPointer(NormalPointerType.Float, stride, (IntPtr)offset);
                offset += Vector3.SizeInBytes;
            }

            for (int i = 0; i < numtexcoords; i++)
            {
                GL.ClientActiveTexture(TextureUnit.Texture0 + i);
                GL.EnableClientState(ArrayCap.TextureCoordArray);
                GL.TexCoordPointer(2, TexCoordPointerType.Float, stride, (IntPtr)offset);
                offset += Vector2.SizeInBytes;
            }
            // Resets the client texture unit to 0 so later client-state calls are not left on a
            // higher unit.
            GL.ClientActiveTexture(TextureUnit.Texture0);
            GL.Arb.DrawArraysInstanced(BeginMode.Triangles, 0, dataLength, count);
        }

        private float loadFloat()
        {
            return binReader.ReadSingle();
        }

        private Vector2 loadVec2()
        {
            return new Vector2(loadFloat(), loadFloat());
        }

        private Vector3 loadVec3()
        {
            return new Vector3(
                loadFloat(),
                loadFloat(),
                loadFloat());
        }


        /// <summary>
        /// The file holds an Int32 vertex count, then 8 floats per vertex (position, normal, then
        /// one texcoord), 32 bytes each, read little-endian by BinaryReader.
        /// </summary>
        public void Load(String filename)
        {
            // loadFloat reads through the binReader field, so the helpers only work inside this
            // using block; the reader is disposed when the block ends.
            using (binReader = new BinaryReader(new BufferedStream(Kak.Open(filename))))
            {
                List<VertexPNT> vertices = new List<VertexPNT>();
                int count = binReader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    VertexPNT v = new VertexPNT();
                    v.Position = loadVec3();
                    v.Normal = loadVec3();
                    v.TexCoord0 = loadVec2();
                    vertices.Add(v);
                }
                this.SetData<VertexPNT>(vertices.ToArray());
            }
        }
    }
}
