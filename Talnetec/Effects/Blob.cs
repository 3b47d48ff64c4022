/*
 * Renders a deforming, textured sphere: a five-times subdivided icosahedron is built once on the
 * unit sphere, and each Update pushes every vertex out to a radius given by the amplitude
 * expression, then recomputes averaged vertex normals. Position and rotation expressions are also
 * evaluated in Update and cached in fields that Draw reads, so Update must run before Draw for a
 * frame to show the current shape and placement. The constructor makes GL calls and so needs a
 * current GL context; Initialize must have loaded the shader, and texture must be set, before
 * Draw. Draw uploads the displaced vertices into a streaming buffer each frame and draws the
 * unchanging index list with a shader that colors each fragment from its normal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Talnetec.Core;
using System.ComponentModel;
using OpenTK.Graphics.OpenGL;
using OpenTK;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Serialization;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Effects
{
    /// <summary>
    /// Geometry lives in two forms: the unit-sphere base mesh in the two lists, and the displaced
    /// per-frame copy in vertexData.
    /// </summary>
    public class Blob : Effect
    {
        /// <summary>
        /// Interleaved layout sent straight to GL: position at byte offset 0, texture coordinates
        /// at 12 and normal at 20, matching the pointers set in Draw.
        /// </summary>
        public struct Vertex
        {
            public float x;
            public float y;
            public float z;
            public float u;
            public float v;
            public float nx;
            public float ny;
            public float nz;

            /// <summary>
            /// Eight floats of four bytes each; buffer sizes and GL strides all use this value, so
            /// it has to change together with the field list.
            /// </summary>
            public static readonly int SizeInBytes = 32;

            /// <summary>
            /// Normalizes the current vertex (making it a portion of 1)
            /// </summary>
            public void Normalize()
            {
                // Scales the position only to length 1, leaving uv and normal untouched; a vertex
                // at the origin has zero length and the divisions then produce NaN.
                var bal = (float)Math.Sqrt(x * x + y * y + z * z);
                x = x / bal;
                y = y / bal;
                z = z / bal;
            }
        }

        /// <summary>
        /// Evaluated once per vertex in every Update at that vertex's unit-sphere position; the
        /// result is the distance from the center, so a value of 2.5 moves the vertex (0,0,1) to
        /// (0,0,2.5).
        /// </summary>
        [DefaultValue(typeof(Parser), "2+sin(x*3+t*3)")]
        [Description("The amplitude, can use x and y")]
        [Parameter]
        public Parser amplitude
        {
            get { return m_amplitude; }
            set { m_amplitude = value; }
        }
        /// <summary>
        /// Bound to texture unit 0 in Draw, so it must be assigned before the first Draw.
        /// </summary>
        [Parameter]
        public Texture texture
        {
            get { return m_texture; }
            set { m_texture = value; }
        }



        /// <summary>
        /// The three position expressions are evaluated at Timer in Update and applied as a
        /// translation in Draw; the backing fields start as 0, 0 and -10, placing the blob ten
        /// units along the view direction.
        /// </summary>
        [Description("Blob x value")]
        [DefaultValue(typeof(Parser), "1")]
        [Parameter]
        public Parser Pos_x
        {
            get { return pos_x; }
            set
            {
                pos_x = value;
            }
        }

        [DefaultValue(typeof(Parser), "1")]
        [Parameter]
        [Description("Blob y value")]
        public Parser Pos_y
        {
            get { return pos_y; }
            set
            {
                pos_y = value;
            }
        }

        [DefaultValue(typeof(Parser), "1")]
        [Parameter]
        [Description("Blob z value")]
        public Parser Pos_z
        {
            get { return pos_z; }
            set
            {
                pos_z = value;
            }
        }



        /// <summary>
        /// Each rotation expression is evaluated at Timer in Update and passed to GL.Rotate in Draw
        /// as an angle in degrees around its own axis.
        /// </summary>
        [Parameter]
        [DefaultValue(typeof(Parser), "t*3")]
        [Description("Blob rotation x value")]
        public Parser Rot_x
        {
            get { return rot_x; }
            set
            {
                rot_x = value;
            }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "t*6")]
        [Description("Blob rotation y value")]
        public Parser Rot_y
        {
            get { return rot_y; }
            set
            {
                rot_y = value;
            }
        }

        [DefaultValue(typeof(Parser), "1")]
        [Parameter]
        [Description("Blob rotation z value")]
        public Parser Rot_z
        {
            get { return rot_z; }
            set
            {
                rot_z = value;
            }
        }
        Parser m_amplitude = new Parser("2+sin(x*3+t*3)");
        public Texture m_texture;
        Parser pos_x = new Parser("0");
        Parser pos_y = new Parser("0");
        Parser pos_z = new Parser("-10");
        Parser rot_x = new Parser("t*3");
        Parser rot_y = new Parser("t*6");
        Parser rot_z = new Parser("1");
        /// <summary>
        /// Unit-sphere base mesh and its triangle index list; both are filled only while the
        /// constructor builds the mesh and are read, never written, by Update, calculateNormals and
        /// Draw.
        /// </summary>
        List<Vertex> verticesUnmodified = new List<Vertex>();
        List<ushort> facelistUnmodified = new List<ushort>();
        /// <summary>
        /// GL buffer names created in the constructor; Draw binds the first for vertex data and the
        /// second for indices.
        /// </summary>
        int vertexBuffer;
        int elementBuffer;
        int normalBuffer;
        /// <summary>
        /// Displaced copy of the base mesh, rebuilt by Update and uploaded by Draw.
        /// </summary>
        Vertex[] vertexData;
        Matrix4 projMat;
        Shader shader;
        /// <summary>
        /// Transform values cached by Update so that Draw does not evaluate the expressions itself.
        /// </summary>
        float posX;
        float posY;
        float posZ;
        float rotX;
        float rotY;
        float rotZ;
        public Blob()
        {
            // Field of view 0.6 radians, near plane 0.2 and far plane 7000; Draw loads this matrix
            // only between its push and pop of the projection stack.
            projMat = Matrix4.CreatePerspectiveFieldOfView(0.6f, Configuration.get().AspectRatio, 0.2f, 7000.0f);


            // Fills both lists before any buffer is sized, since every size below comes from their
            // counts.
            genIsocahedron();

            // Starts as all-zero vertices of the right count, so a Draw before the first Update
            // would upload a mesh collapsed to the origin.
            vertexData = new Vertex[verticesUnmodified.Count];

            var verteces = verticesUnmodified.ToArray();
            var facelist = facelistUnmodified.ToArray();




            // Created at full size with StreamDraw because Draw overwrites the whole buffer every
            // frame with BufferSubData; its first contents are the undisplaced sphere.
            GL.GenBuffers(1, out vertexBuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
            GL.BufferData<Vertex>(BufferTarget.ArrayBuffer,
                (IntPtr)(verteces.Length * Vertex.SizeInBytes),
                verteces, BufferUsageHint.StreamDraw);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            // StaticDraw fits here: the triangle list does not change after construction, so it is
            // uploaded once.
            GL.GenBuffers(1, out elementBuffer);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, elementBuffer);
            GL.BufferData<ushort>(BufferTarget.ElementArrayBuffer,
                (IntPtr)(facelist.Length * sizeof(ushort)),
                facelist, BufferUsageHint.StaticDraw);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
            GL.GenBuffers(1, out normalBuffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, normalBuffer);
            GL.BufferData<Vertex>(BufferTarget.ArrayBuffer,
                (IntPtr)(verteces.Length * Vertex.SizeInBytes),
           verteces, BufferUsageHint.StreamDraw);
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
        }
        /// <summary>
        /// Compiles the two GLSL sources below; Draw binds the resulting shader, so this has to run
        /// first.
        /// </summary>
        public override void Initialize()
        {
            shader = ShaderManager.LoadShaderByString("Blob", vertexShader, fragmentShader);
        }
        void genTetrahedron()
        {
            //all verticies set length 1 :D hackety hack
            var tmp = new Vertex()
            {
                nx = 0,
                x = 0,
                ny = 0,
                y = 0,
                nz = 1,
                z = 0,
                u = 0,
                v = 0
            };
            verticesUnmodified.Add(tmp);
            tmp = new Vertex()
            {
                nx = 0.943f,
                x = 0.943f,
                ny = 0,
                y = 0,
                nz = -0.333f,
                z = -0.333f,
                u = 1,
                v = 1
            };
            verticesUnmodified.Add(tmp);
            tmp = new Vertex()
            {
                nx = -0.471f,
                x = -0.471f,
                ny = 0.816f,
                y = 0.816f,
                nz = -0.333f,
                z = -0.333f,
                u = 0,
                v = 1
            };
            verticesUnmodified.Add(tmp);
            tmp = new Vertex()
            {
                nx = -0.471f,
                x = -0.471f,
                ny = -0.816f,
                y = -0.816f,
                nz = -0.333f,
                z = -0.333f,
                u = 1,
                v = 0
            };
            verticesUnmodified.Add(tmp);
            facelistUnmodified.Add(2);
            facelistUnmodified.Add(0);
            facelistUnmodified.Add(1);

            facelistUnmodified.Add(3);
            facelistUnmodified.Add(1);
            facelistUnmodified.Add(0);

            facelistUnmodified.Add(3);
            facelistUnmodified.Add(0);
            facelistUnmodified.Add(2);

            facelistUnmodified.Add(3);
            facelistUnmodified.Add(2);
            facelistUnmodified.Add(1);

            subdiv();
            subdiv();
            subdiv();
            subdiv();
        }
        /// <summary>
        /// Builds a unit icosahedron: a pole at z=1, five vertices at z≈0.447, five at z≈-0.447
        /// turned 36 degrees against the upper ring, and a pole at z=-1, each normal equal to its
        /// position. Texture u steps by 0.2 around each ring and v falls from 1 at the top pole to
        /// 0 at the bottom.
        /// </summary>
        void genIsocahedron()
        {
            // create 12 vertices of a icosahedron
            verticesUnmodified.Add(new Vertex()
            {
                x = 0.0f,
                y = 0.0f,
                z = 1.0f,
                u = 0.4f,
                v = 1,
                nx = 0.0f,
                ny = 0.0f,
                nz = 1.0f
            });

            verticesUnmodified.Add(new Vertex()
            {
                x = 0.894427f,
                y = 0.0f,
                z = 0.447214f,
                u = 0.5f,
                v = 0.647584f,
                nx = 0.894427f,
                ny = 0.0f,
                nz = 0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = 0.276393f,
                y = 0.850651f,
                z = 0.447214f,
                u = 0.7f,
                v = 0.647584f,
                nx = 0.276393f,
                ny = 0.850651f,
                nz = 0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = -0.723607f,
                y = 0.525731f,
                z = 0.447214f,
                u = 0.9f,
                v = 0.647584f,
                nx = -0.723607f,
                ny = 0.525731f,
                nz = 0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = -0.723607f,
                y = -0.525731f,
                z = 0.447214f,
                u = 0.1f,
                v = 0.647584f,
                nx = -0.723607f,
                ny = -0.525731f,
                nz = 0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = 0.276393f,
                y = -0.850651f,
                z = 0.447214f,
                u = 0.3f,
                v = 0.647584f,
                nx = 0.276393f,
                ny = -0.850651f,
                nz = 0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = 0.723607f,
                y = 0.525731f,
                z = -0.447214f,
                u = 0.6f,
                v = 0.352416f,
                nx = 0.723607f,
                ny = 0.525731f,
                nz = -0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = -0.276393f,
                y = 0.850651f,
                z = -0.447214f,
                u = 0.8f,
                v = 0.352416f,
                nx = -0.276393f,
                ny = 0.850651f,
                nz = -0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = -0.894427f,
                y = 0.0f,
                z = -0.447214f,
                u = 0.0f,
                v = 0.352416f,
                nx = -0.894427f,
                ny = 0.0f,
                nz = -0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = -0.276393f,
                y = -0.850651f,
                z = -0.447214f,
                u = 0.2f,
                v = 0.352416f,
                nx = -0.276393f,
                ny = -0.850651f,
                nz = -0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = 0.723607f,
                y = -0.525731f,
                z = -0.447214f,
                u = 0.4f,
                v = 0.352416f,
                nx = 0.723607f,
                ny = -0.525731f,
                nz = -0.447214f
            });
            verticesUnmodified.Add(new Vertex()
            {
                x = 0.0f,
                y = 0.0f,
                z = -1.0f,
                u = 0.5f,
                v = 0.0f,
                nx = 0.0f,
                ny = 0.0f,
                nz = -1.0f
            });
            // create 20 triangles of the icosahedron
            // top cap
            facelistUnmodified.AddRange((new ushort[] { 0, 1, 2 }));
            facelistUnmodified.AddRange((new ushort[] { 0, 2, 3 }));
            facelistUnmodified.AddRange((new ushort[] { 0, 3, 4 }));
            facelistUnmodified.AddRange((new ushort[] { 0, 4, 5 }));
            facelistUnmodified.AddRange((new ushort[] { 0, 5, 1 }));
            // middle quad strip
            facelistUnmodified.AddRange((new ushort[] { 1, 10, 6 }));
            facelistUnmodified.AddRange((new ushort[] { 2, 6, 7 }));
            facelistUnmodified.AddRange((new ushort[] { 3, 7, 8 }));
            facelistUnmodified.AddRange((new ushort[] { 4, 8, 9 }));
            facelistUnmodified.AddRange((new ushort[] { 5, 9, 10 }));
            facelistUnmodified.AddRange((new ushort[] { 6, 2, 1 }));
            facelistUnmodified.AddRange((new ushort[] { 7, 3, 2 }));
            facelistUnmodified.AddRange((new ushort[] { 8, 4, 3 }));
            facelistUnmodified.AddRange((new ushort[] { 9, 5, 4 }));
            facelistUnmodified.AddRange((new ushort[] { 10, 1, 5 }));
            //bottom cap
            facelistUnmodified.AddRange((new ushort[] { 11, 7, 6 }));
            facelistUnmodified.AddRange((new ushort[] { 11, 8, 7 }));
            facelistUnmodified.AddRange((new ushort[] { 11, 9, 8 }));
            facelistUnmodified.AddRange((new ushort[] { 11, 10, 9 }));
            facelistUnmodified.AddRange((new ushort[] { 11, 6, 10 }));

            // refine triangles
            subdiv();
            // With the call above, five rounds of four-way splitting turn 20 triangles into 20·4^5
            // = 20480, i.e. 61440 indices; when every shared edge midpoint is matched, the vertex
            // count is 10·4^5+2 = 10242, inside the ushort index range.
            subdiv();
            subdiv();
            subdiv();
            subdiv();
        }
        /// <summary>
        /// Splits every triangle into four by adding its three edge midpoints, pushed back onto the
        /// unit sphere, then replaces the face list with the result; vertices are only appended, so
        /// indices into the list stay valid.
        /// </summary>
        private void subdiv()
        {
            var newfacelist = new List<ushort>();

            // Index the next appended vertex will receive; it advances together with each Add so
            // abi, bci and aci match list positions.
            ushort newIndex = (ushort)verticesUnmodified.Count;

            for (int i = 0; i < facelistUnmodified.Count / 3; i++)
            {
                ushort a = facelistUnmodified[i * 3 + 0];
                ushort b = facelistUnmodified[i * 3 + 1];
                ushort c = facelistUnmodified[i * 3 + 2];

                // get new vertices
                Vertex ab = new Vertex()
                {
                    x = (verticesUnmodified[a].x + verticesUnmodified[b].x) / 2.0f,
                    y = (verticesUnmodified[a].y + verticesUnmodified[b].y) / 2.0f,
                    z = (verticesUnmodified[a].z + verticesUnmodified[b].z) / 2.0f,
                    u = (verticesUnmodified[a].u + verticesUnmodified[b].u) / 2.0f,
                    v = (verticesUnmodified[a].v + verticesUnmodified[b].v) / 2.0f,
                    nx = (verticesUnmodified[a].nx + verticesUnmodified[b].nx) / 2.0f,
                    ny = (verticesUnmodified[a].ny + verticesUnmodified[b].ny) / 2.0f,
                    nz = (verticesUnmodified[a].nz + verticesUnmodified[b].nz) / 2.0f,
                };
                // Averaging two unit vectors gives a point inside the sphere, and normalizing puts
                // it back on the surface. For vertices 0 and 1 the average (0.447214, 0, 0.723607)
                // has length 0.850651 and becomes (0.525731, 0, 0.850651), with uv (0.45,
                // 0.823792).
                ab.Normalize();


                ushort abi;
                // Each interior edge belongs to two triangles, so the second one finds the
                // midpoint the first one appended and reuses its index; float addition is
                // commutative, so both compute identical coordinates.
                int tmp = checkVert(ab.x, ab.y, ab.z);
                if (tmp < 0)
                {
                    abi = newIndex++;
                    verticesUnmodified.Add(ab);
                }
                else
                {
                    abi = (ushort)tmp;
                }

                Vertex bc = new Vertex()
                {
                    x = (verticesUnmodified[b].x + verticesUnmodified[c].x) / 2.0f,
                    y = (verticesUnmodified[b].y + verticesUnmodified[c].y) / 2.0f,
                    z = (verticesUnmodified[b].z + verticesUnmodified[c].z) / 2.0f,
                    u = (verticesUnmodified[b].u + verticesUnmodified[c].u) / 2.0f,
                    v = (verticesUnmodified[b].v + verticesUnmodified[c].v) / 2.0f,
                    nx = (verticesUnmodified[b].nx + verticesUnmodified[c].nx) / 2.0f,
                    ny = (verticesUnmodified[b].ny + verticesUnmodified[c].ny) / 2.0f,
                    nz = (verticesUnmodified[b].nz + verticesUnmodified[c].nz) / 2.0f,
                };
                bc.Normalize();
                ushort bci;
                tmp = checkVert(bc.x, bc.y, bc.z);
                if (tmp < 0)
                {
                    bci = newIndex++;
                    verticesUnmodified.Add(bc);
                }
                else
                {
                    bci = (ushort)tmp;
                }

                Vertex ac = new Vertex()
                {
                    x = (verticesUnmodified[a].x + verticesUnmodified[c].x) / 2.0f,
                    y = (verticesUnmodified[a].y + verticesUnmodified[c].y) / 2.0f,
                    z = (verticesUnmodified[a].z + verticesUnmodified[c].z) / 2.0f,
                    u = (verticesUnmodified[a].u + verticesUnmodified[c].u) / 2.0f,
                    v = (verticesUnmodified[a].v + verticesUnmodified[c].v) / 2.0f,
                    nx = (verticesUnmodified[a].nx + verticesUnmodified[c].nx) / 2.0f,
                    ny = (verticesUnmodified[a].ny + verticesUnmodified[c].ny) / 2.0f,
                    nz = (verticesUnmodified[a].nz + verticesUnmodified[c].nz) / 2.0f,
                };
                ac.Normalize();
                ushort aci;
                // Same lookup-or-append step for edge a–c.
                tmp = checkVert(ac.x, ac.y, ac.z);
                if (tmp < 0)
                {
                    aci = newIndex++;
                    verticesUnmodified.Add(ac);
                }
                else
                {
                    aci = (ushort)tmp;
                }
                // MESS with triangles
                newfacelist.Add(a);
                // The four children are corner a with its two midpoints, corner b with its
                // midpoints, corner c with its midpoints, and the middle triangle of the three
                // midpoints; each keeps the parent's winding, which matters because Draw enables
                // face culling.
                newfacelist.Add(abi);
                newfacelist.Add(aci);

                newfacelist.Add(abi);
                newfacelist.Add(b);
                newfacelist.Add(bci);

                newfacelist.Add(aci);
                newfacelist.Add(bci);
                newfacelist.Add(c);

                newfacelist.Add(bci);
                newfacelist.Add(aci);
                newfacelist.Add(abi);
            }
            // Indices are stored as ushort, so the vertex count has to stay below 65535;
            // Debug.Assert only runs in debug builds.
            Debug.Assert(verticesUnmodified.Count < ushort.MaxValue, "fucked");
            // Copies the new list back into the same list object, which the rest of the class
            // keeps referring to.
            facelistUnmodified.Clear();
            for (int i = 0; i < newfacelist.Count; i++)
            {
                facelistUnmodified.Add(newfacelist[i]);
            }
        }
        /// <summary>
        /// Linear search for the first stored vertex within 0.01 of the point on every axis,
        /// returning its index or -1; each call scans the whole list, so a subdivision round costs
        /// time proportional to the square of the vertex count.
        /// </summary>
        short checkVert(float x, float y, float z)
        {
            for (short i = 0; i < verticesUnmodified.Count; i++)
            {
                var vert = verticesUnmodified[i];
                if (Math.Abs(vert.x - x) < (0.01) && Math.Abs(vert.y - y) < (0.01) && Math.Abs(vert.z - z) < (0.01))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Writes the point into amplitude's variable slots 1 to 3 and evaluates at Timer; slot 0
        /// is refreshed at the start of Update rather than here. Because it writes shared parser
        /// state, calls must not overlap.
        /// </summary>
        public float radius(float x, float y, float z)
        {
            amplitude.SetVar(1, x);
            amplitude.SetVar(2, y);
            amplitude.SetVar(3, z);

            return amplitude.Get(Timer);

        }

        /// <summary>
        /// Backward differences of the radius with a step of 0.01 per axis, not divided by the
        /// step: if the radius rises by 0.5 per unit of x near the point, dx is about -0.005. Its
        /// four radius calls leave slots 1 to 3 holding (x, y, z - 0.01).
        /// </summary>
        public Vector3 radius_rw(float x, float y, float z)
        {
            float offset = 0.01f;
            float radius_xyz = radius(x, y, z);

            float dx = radius(x - offset, y, z) - radius_xyz;
            float dy = radius(x, y - offset, z) - radius_xyz;
            float dz = radius(x, y, z - offset) - radius_xyz;
            Vector3 res = new Vector3(dx, dy, dz);
            return res;
        }

        /// <summary>
        /// Evaluates placement, then rebuilds the displaced mesh from the untouched unit sphere, so
        /// displacements from earlier frames never accumulate.
        /// </summary>
        public override object Update()
        {
            amplitude.SetVar(0, Timer);
            posX = pos_x.Get(Timer);
            posY = pos_y.Get(Timer);
            posZ = pos_z.Get(Timer);



            rotX = rot_x.Get(Timer);
            rotY = rot_y.Get(Timer);
            rotZ = rot_z.Get(Timer);

            // ToArray copies the struct values, keeping uv from the base mesh while positions are
            // rescaled below; the base list is not written here.
            vertexData = verticesUnmodified.ToArray();
            for (int i = 0; i < vertexData.Length; i++)
            {
                // The radius is looked up at the unit position, so the shape depends on direction
                // only; there is one evaluation per vertex per frame.
                float radbl = radius(verticesUnmodified[i].x, verticesUnmodified[i].y, verticesUnmodified[i].z);
                vertexData[i].x = verticesUnmodified[i].x * radbl;
                vertexData[i].y = verticesUnmodified[i].y * radbl;
                vertexData[i].z = verticesUnmodified[i].z * radbl;

            }
            // Normals have to follow the displaced positions; the unit-sphere normals copied above
            // are overwritten.
            calculateNormals(vertexData);
            return base.Update();
        }
        /// <summary>
        /// Passes the eye-space normal, the direction to the eye and the texture coordinates on to
        /// the fragment stage; the fixed-function matrices set in Draw supply the transforms.
        /// </summary>
        static string vertexShader = @"
		varying vec3 normal;
varying vec3 viewDirection;
varying vec2 uv;

void main(void)
{
    vec4 objPos = gl_ModelViewMatrix * gl_Vertex;
    viewDirection = -objPos.xyz;
    normal = gl_NormalMatrix * normalize(gl_Normal);
    gl_Position = ftransform();
    uv = gl_MultiTexCoord0.xy;
}
";

        /// <summary>
        /// Uses the eye-space normal as the texture lookup: x and y are mapped from -1..1 to 0..1,
        /// so a normal facing the viewer, (0,0,1), samples the texture center (0.5, 0.5), and the
        /// per-vertex uv does not affect the active output.
        /// </summary>
        static string fragmentShader = @"
varying vec3 normal;
uniform sampler2D Texture0;
varying vec3 viewDirection;
varying vec2 uv;

void main(void)
{
    float nDotV = dot(normal, normalize(viewDirection));
    float c = -nDotV ;
    gl_FragColor =  
        texture2D(Texture0, vec4(normalize(normal.xyz)*.5+.5,1).xy);
        //vec4(c+0.09, c+0.09, c+0.09, 1) + texture2D(Texture0, uv);
}
";
        /// <summary>
        /// Unit direction from start to end; because calculateNormals builds both edges with it,
        /// the face normal's length comes only from the final Normalize there.
        /// </summary>
        private Vector3 vectCreate(Vector3 start, Vector3 end)
        {
            Vector3 v = new Vector3();
            v.X = end.X - start.X;
            v.Y = end.Y - start.Y;
            v.Z = end.Z - start.Z;

            v.Normalize();
            return v;
        }
        /// <summary>
        /// Averages the unit normals of all triangles touching each vertex: triangles run in
        /// parallel and add into shared arrays under one lock, then each sum is divided by its
        /// triangle count.
        /// </summary>
        void calculateNormals(Vertex[] vertices)
        {
            var normals = new Vector3[vertices.Length];
            var connections = new int[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {

                normals[i].X = 0;
                normals[i].Y = 0;
                normals[i].Z = 0;
                connections[i] = 0;
            }
            Parallel.For(0, facelistUnmodified.Count / 3, i =>
            {
                // The loop variable counts triangles; this turns it into the offset of the
                // triangle's first index.
                i = i * 3;
                Vector3 a = new Vector3();
                Vector3 b = new Vector3();
                Vector3 c = new Vector3();
                a.X = vertices[facelistUnmodified[i]].x;
                a.Y = vertices[facelistUnmodified[i]].y;
                a.Z = vertices[facelistUnmodified[i]].z;

                b.X = vertices[facelistUnmodified[i + 1]].x;
                b.Y = vertices[facelistUnmodified[i + 1]].y;
                b.Z = vertices[facelistUnmodified[i + 1]].z;

                c.X = vertices[facelistUnmodified[i + 2]].x;
                c.Y = vertices[facelistUnmodified[i + 2]].y;
                c.Z = vertices[facelistUnmodified[i + 2]].z;

                Vector3 r1 = vectCreate(a, b);
                Vector3 r2 = vectCreate(a, c);

                // The cross product of a→b and a→c points to the side from which a, b, c appear
                // counterclockwise, so it follows the winding that subdiv preserves.
                Vector3 n = Vector3.Cross(r1, r2);
                n.Normalize();
                // Neighboring triangles share vertices, so the additions into normals and
                // connections must not interleave; the one lock on the normals array guards both
                // arrays.
                lock (normals)
                {
                    connections[facelistUnmodified[i]] += 1;
                    connections[facelistUnmodified[i + 1]] += 1;
                    connections[facelistUnmodified[i + 2]] += 1;

                    normals[facelistUnmodified[i]].X += n.X;
                    normals[facelistUnmodified[i]].Y += n.Y;
                    normals[facelistUnmodified[i]].Z += n.Z;

                    normals[facelistUnmodified[i + 1]].X += n.X;
                    normals[facelistUnmodified[i + 1]].Y += n.Y;
                    normals[facelistUnmodified[i + 1]].Z += n.Z;

                    normals[facelistUnmodified[i + 2]].X += n.X;
                    normals[facelistUnmodified[i + 2]].Y += n.Y;
                    normals[facelistUnmodified[i + 2]].Z += n.Z;
                }
            });
            for (int i = 0; i < normals.Length; i++)
            {
                // Dividing by the count gives the mean, which is usually shorter than 1; the
                // vertex shader normalizes gl_Normal, so the length does not matter there. A
                // vertex in no triangle keeps a zero normal.
                if (connections[i] > 0)
                {
                    //normalize
                    normals[i].X = normals[i].X / connections[i];
                    normals[i].Y = normals[i].Y / connections[i];
                    normals[i].Z = normals[i].Z / connections[i];
                }
            }
            // Writes into the array passed in, which in Update is vertexData, the array Draw
            // uploads.
            for (int i = 0; i < vertices.Length; i++)
            {
                vertices[i].nx = normals[i].X;
                vertices[i].ny = normals[i].Y;
                vertices[i].nz = normals[i].Z;
            }
        }
        /// <summary>
        /// Reads only the cached transform values and vertexData, so it relies on Update having
        /// run. Both matrix stacks are pushed before this effect's matrices are loaded and popped
        /// at the end, so the caller's matrices come back unchanged.
        /// </summary>
        public override object Draw()
        {
            setBlend();
            GL.Enable(EnableCap.CullFace);
            GL.Enable(EnableCap.DepthTest);
            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.LoadMatrix(ref projMat);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();
            // These calls compose as translate·Rx·Ry·Rz, so each vertex is turned about Z first,
            // then Y, then X, and finally moved to (posX, posY, posZ); angles are in degrees.
            GL.Translate(posX, posY, posZ);
            GL.Rotate(rotX, Vector3.UnitX);
            GL.Rotate(rotY, Vector3.UnitY);
            GL.Rotate(rotZ, Vector3.UnitZ);
            shader.Bind();
            // The sampler uniform is set to unit 0, the same unit the texture is bound to next.
            shader.SetUniform("Texture0", 0);
            texture.Bind(0);

            GL.EnableClientState(ArrayCap.NormalArray);
            GL.EnableClientState(ArrayCap.TextureCoordArray);
            GL.EnableClientState(ArrayCap.VertexArray);

            // Pointers are byte offsets into the bound buffer, using the stride and field layout
            // of Vertex: position at 0, uv at 12 and normal at 20.
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexBuffer);
            GL.VertexPointer(3, VertexPointerType.Float, Vertex.SizeInBytes, 0);
            GL.TexCoordPointer(2, TexCoordPointerType.Float, Vertex.SizeInBytes, 3 * sizeof(float));
            GL.NormalPointer(NormalPointerType.Float, Vertex.SizeInBytes, 5 * sizeof(float));
            // Overwrites the whole vertex buffer with this frame's displaced vertices; the size
            // matches the constructor's allocation because vertexData always has the base mesh's
            // vertex count.
            GL.BufferSubData<Vertex>(BufferTarget.ArrayBuffer, (IntPtr)0, (IntPtr)(vertexData.Length * Vertex.SizeInBytes), vertexData);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, elementBuffer);
            // The count is the number of indices, three per triangle, read as 16-bit values from
            // the bound element buffer.
            GL.DrawElements(BeginMode.Triangles, facelistUnmodified.Count, DrawElementsType.UnsignedShort, IntPtr.Zero);
            // Client states are turned off before the matrices are popped and the shader is
            // unbound.
            GL.DisableClientState(ArrayCap.VertexArray);
            GL.DisableClientState(ArrayCap.TextureCoordArray);
            GL.DisableClientState(ArrayCap.NormalArray);
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();
            Shader.UnBind();

            return null;
        }
    }
}
