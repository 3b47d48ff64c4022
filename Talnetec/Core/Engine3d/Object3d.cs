/*
 * Triangle mesh node built on OpenTK. Faces index into Vertices, Normals and per-channel texture
 * coordinates. CompileDisplayList bakes them into a GL display list, and ExecuteDisplayList
 * replays it. Render places the object from its animation or its static transform and can add
 * per-object variation from the owner's expressions. It then draws through Material or, for marker
 * nodes, publishes the node's position as a global vector, and renders its children inside the
 * same transform. CalculateTangents derives one tangent per normal index, and debug drawing shows
 * tangents next to the normals.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;

using System.Diagnostics;

namespace Talnetec.Core.Engine3d
{
    public class Object3d : SceneNode
    {
        public MaterialBase Material;

        public Vector3 Position;

        public Quaternion Rotation;

        public Vector3 Scale;

        public Vector3[] Vertices;

        public Vector3[] Normals;

        public Vector3[] Tangents;

        public Vector3[][] TexChannels;

        TraceSource console = Logger.get("ütd-mesh");

        public TriFace[] Faces;
      

        public Object3d()
        {
          
        }

        /// <summary>
        /// Needs Vertices, Normals, Faces and TexChannels to be set. Parent and Material may be
        /// null, and are then left out.
        /// </summary>
        public override string ToString()
        {
            string str = "";

            str += Name + " ";
            str += Position + " ";
            str += Rotation + " ";
            str += Scale + " ";

            if (Parent != null)
            {
                str += Parent.Name + " ";
            }

            if (Material != null)
            {
                str += Material.Name + " ";
            }

            str += "vertices: " + Vertices.Length + " ";
            str += "normals: " + Normals.Length + " ";
            str += "Faces: " + Faces.Length + " ";
            str += "tex channels: " + TexChannels.Length + " ";
            foreach (Vector3[] uvws in TexChannels)
            {
                str += "uvw array: " + uvws.Length + " ";
            }
            return str;
        }

        /// <summary>
        /// With no texture channel it returns at once and leaves Tangents unchanged. For each face
        /// corner, the tangent is the edge to the next corner divided by the change in U along that
        /// edge in channel 0, then normalized. Example: corners at (0,0,0) and (2,0,0) with U 0.25
        /// and 0.75 give vdu 0.5, vd/vdu (4,0,0) and tangent (1,0,0). If U decreased along the
        /// edge, the tangent would point back.
        /// </summary>
        public void CalculateTangents()
        {
            if (TexChannels.Length == 0)
                return;

            console.TraceInformation("Computing tangents for " + Name);

            Tangents = new Vector3[Normals.Length];

            foreach (TriFace face in Faces)
            {


                for (int i = 0; i < 3; i++)
                {
                    Vector3 n1 = Normals[face.Normal[i]];
                    Vector3 v1 = Vertices[face.Vertex[i]];


                    Vector3 n2 = Normals[face.Normal[(i + 1) % 3]];
                    Vector3 v2 = Vertices[face.Vertex[(i + 1) % 3]];


                    Vector3 n3 = Normals[face.Normal[(i + 2) % 3]];
                    Vector3 v3 = Vertices[face.Vertex[(i + 2) % 3]];




                    Vector3 vd = v2 - v1;
                    float vdu = TexChannels[0][face.TexCoord[0, (i + 1) % 3]].X - TexChannels[0][face.TexCoord[0, i]].X;
                    // A zero change in U would divide by zero. The tiny offset yields a huge
                    // vector, and normalizing turns it back into the edge direction.
                    if (vdu == 0.0)
                        vdu += 0.00000000001f;
                    Vector3 tangent = (vd / vdu);
                    tangent.Normalize();

                    // Stored by normal index, so a normal shared by several corners keeps the
                    // tangent of the last corner processed.
                    Tangents[face.Normal[i]] =  tangent;
                }
            }
        }

        /// <summary>
        /// Each call allocates a new list name. For each corner, the normal and one coordinate per
        /// texture channel are set before GL.Vertex3, because a vertex takes the attributes current
        /// when it is issued. Channel j goes to texture unit j.
        /// </summary>
        public override void CompileDisplayList()
        {
            displayList = GL.GenLists(1);
            GL.NewList(displayList, ListMode.Compile);
            GL.Begin(BeginMode.Triangles);

            foreach (TriFace face in Faces)
            {
                for (int i = 0; i < 3; i++)
                {
                    GL.Normal3(Normals[face.Normal[i]]);
                    for (int j = 0; j < TexChannels.Length; j++)
                        GL.MultiTexCoord3(Texture.IntToTextureUnit(j), ref TexChannels[j][face.TexCoord[j, i]]);
                    GL.Vertex3(Vertices[face.Vertex[i]]);
                }
            }

            GL.End();
            GL.EndList();

            // Children compile into lists of their own, not into this one.
            foreach (SceneNode child in Children)
                child.CompileDisplayList();
        }

        public override void ExecuteDisplayList()
        {
            GL.CallList(displayList);
        }

        /// <summary>
        /// Returns the squared distance, which orders objects the same way as the true distance
        /// without a square root.
        /// </summary>
        public override float DistanceToCamera()
        {
            Vector3 cp = Owner.SelectedCamera.GetPositionNow();
            Vector3 p = GetPositionNow();
            return (cp - p).LengthSquared;
        }

        /// <summary>
        /// Uses the last PRSAnimation child. If that child has no position track, the static
        /// Position is returned.
        /// </summary>
        public Vector3 GetPositionNow()
        {
            PRSAnimation prs = null;

            foreach (SceneNode sn in Children)
                if (sn is PRSAnimation)
                    prs = (PRSAnimation)sn;

            if (prs != null && prs.Position != null)
            {
                return prs.Position.getValue(Owner.CurrentFrame, Position);
            }
            else
            {
                return this.Position;
            }
        }

        public override void Render()
        {
            Vector3 givepos = GetPositionNow();
            // Every variation expression gets the object's current position as variables 1, 2 and
            // 3, so offsets, angles and scales can depend on where the object is. Only the
            // position results are added here; the rest are applied below.
            if (Owner.enableVariation)
            {

                Owner.VarPosX.SetVar(1, givepos.X);
                Owner.VarPosX.SetVar(2, givepos.Y);
                Owner.VarPosX.SetVar(3, givepos.Z);

                Owner.VarPosY.SetVar(1, givepos.X);
                Owner.VarPosY.SetVar(2, givepos.Y);
                Owner.VarPosY.SetVar(3, givepos.Z);

                Owner.VarPosZ.SetVar(1, givepos.X);
                Owner.VarPosZ.SetVar(2, givepos.Y);
                Owner.VarPosZ.SetVar(3, givepos.Z);

                Owner.VarRotX.SetVar(1, givepos.X);
                Owner.VarRotX.SetVar(2, givepos.Y);
                Owner.VarRotX.SetVar(3, givepos.Z);

                Owner.VarRotY.SetVar(1, givepos.X);
                Owner.VarRotY.SetVar(2, givepos.Y);
                Owner.VarRotY.SetVar(3, givepos.Z);

                Owner.VarRotZ.SetVar(1, givepos.X);
                Owner.VarRotZ.SetVar(2, givepos.Y);
                Owner.VarRotZ.SetVar(3, givepos.Z);


                Owner.VarScaleX.SetVar(1, givepos.X);
                Owner.VarScaleX.SetVar(2, givepos.Y);
                Owner.VarScaleX.SetVar(3, givepos.Z);

                Owner.VarScaleY.SetVar(1, givepos.X);
                Owner.VarScaleY.SetVar(2, givepos.Y);
                Owner.VarScaleY.SetVar(3, givepos.Z);

                Owner.VarScaleZ.SetVar(1, givepos.X);
                Owner.VarScaleZ.SetVar(2, givepos.Y);
                Owner.VarScaleZ.SetVar(3, givepos.Z);

                givepos.X += Owner.VarPosX.Get();
                givepos.Y += Owner.VarPosY.Get();
                givepos.Z += Owner.VarPosZ.Get();
            }

            GL.PushMatrix();
            // Transforms apply in the order translate, rotate, scale, so scaling happens in the
            // object's own rotated frame and does not move its position.
            GL.Translate(givepos);


            PRSAnimation lprs = null;
            foreach (SceneNode sn in Children)
                if (sn is PRSAnimation)
                    lprs = (PRSAnimation)sn;

            if (lprs != null)
            {
                lprs.glLoadRot(Owner.CurrentFrame);
            }
            else
            {
                Vector4 axang = this.Rotation.ToAxisAngle();
                // ToAxisAngle gives the angle in radians in W, but GL.Rotate wants degrees, and
                // 57.295776 is 180 divided by pi.
                GL.Rotate(57.295776f * axang.W, axang.Xyz);
            }

            if (Owner.enableVariation)
            {
                // Variation angles go straight to GL.Rotate, so they are in degrees, applied about
                // X, then Y, then Z.
                GL.Rotate(Owner.VarRotX.Get(), 1, 0, 0);
                GL.Rotate(Owner.VarRotY.Get(), 0, 1, 0);
                GL.Rotate(Owner.VarRotZ.Get(), 0, 0, 1);
            }

            GL.Scale(this.Scale);

            if (Owner.enableVariation)
            {
                GL.Scale(Owner.VarScaleX.Get(), Owner.VarScaleY.Get(), Owner.VarScaleZ.Get());
            }

            // Objects whose name starts with "marker", in any letter case, are not drawn. Row3 of
            // the model-view matrix read back from GL holds its translation. So the marker's
            // transformed origin is stored under Name plus "_pos", where expressions read it with
            // g.
            if (Name.ToLower().StartsWith("marker"))
            {
                Matrix4 mtx;
                GL.GetFloat(GetPName.ModelviewMatrix, out mtx);
                Parser.GlobalVectors[Name + "_pos"] = mtx.Row3.Xyz;
            }
            else
            {
                Material.Render(this);
            }

            // Debug lines are drawn in object space with additive blending: red normals and, once
            // tangents exist, green tangents, each 5 times the vector's length.
            if (Owner.ShowNormals && Faces != null)
            {
                GL.Enable(EnableCap.Blend);
                GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.One);
                GL.Begin(BeginMode.Lines);
                foreach (TriFace face in Faces)
                {
                    GL.Color4(1.0f, 0.0f, 0.0f, 0.8f);
                    for (int i = 0; i < 3; i++)
                    {
                        GL.Vertex3(Vertices[face.Vertex[i]]);
                        GL.Vertex3(Vertices[face.Vertex[i]] + Normals[face.Normal[i]] * 5.0f);
                    }
                    if (Tangents != null)
                    {
                        GL.Color4(0.0f, 1.0f, 0.0f, 0.8f);
                        for (int i = 0; i < 3; i++)
                        {
                            GL.Vertex3(Vertices[face.Vertex[i]]);
                            GL.Vertex3(Vertices[face.Vertex[i]] + Tangents[face.Normal[i]] * 5.0f);
                        }
                    }
                }

                GL.End();
                GL.Color4(1, 1, 1, 1);
                GL.Disable(EnableCap.Blend);
            }

            // Children render inside this object's pushed matrix, so they inherit its position,
            // rotation and scale.
            foreach (SceneNode child in Children)
                child.Render();

            if (Owner.ShowAxis)
            {
                // Depth testing is turned off so the axis lines show through geometry. It is
                // switched back on afterwards whatever its earlier state was.
                GL.Disable(EnableCap.DepthTest);
                GL.Begin(BeginMode.Lines);
                GL.Color3(0.7f, 0, 0);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(10, 0, 0);
                GL.Color3(0, 0.7f, 0);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(0, 10, 0);
                GL.Color3(0, 0, 0.7f);
                GL.Vertex3(0, 0, 0);
                GL.Vertex3(0, 0, 10);
                GL.End();
                GL.Color3(1, 1, 1);
                GL.Enable(EnableCap.DepthTest);
            }

            GL.PopMatrix();
        }

    }
}
