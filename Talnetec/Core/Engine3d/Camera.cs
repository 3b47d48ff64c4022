/*
 * Scene-graph camera with two ways of steering. The free-fly vectors Position, Direction,
 * RightVector and UpVector are turned by the Rotate methods and moved by the Move methods. The
 * look-at path ignores those vectors. GetCameraMatrix and gluLookAt take the eye from the camera's
 * last LooakatCameraAnimation child and the target from the CamTarget's last PRSAnimation child,
 * both sampled at Owner.CurrentFrame, and build a view with Z as up. GetCameraMatrix also
 * publishes both points as the "campos" and "camtarget" global vectors that expressions read.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Diagnostics;
using Talnetec.Core.Engine3d;

namespace Talnetec.Core.Engine3d
{
    public class Camera : SceneNode
    {
        public bool manual;
        public Vector3 Position;
        public CamTarget Target;
        public Vector3 Direction;
        public Vector3 RightVector;
        public Vector3 UpVector;
        public Keyframer Path;
        public bool FogEnabled = false;
        public float[] FogColor = new float[3];


        public Vector3 Rotation;

        Vector3 shake = new Vector3();
        public float Fov;
        public float ClipNear;
        public float ClipFar;

        public float FogNear;
        public float FogFar;
        public int FogExponential;


        public Camera()
        {
            init();
        }

        public Camera(string name)
        {
            init();
            Name = name;
        }

        void init()
        {

            Position = new Vector3(0, 0, 0);
            Rotation = new Vector3(0, 0, 0);
            RightVector = new Vector3(1, 0, 0);
            UpVector = new Vector3(0, 1, 0);
            Direction = new Vector3(0, 0, -4);
            Fov = 10;
            ClipNear = 2;
            ClipFar = 1500;
            manual = false;
        }

        public void Move(Vector3 direction)
        {
            Position += direction;

        }
        /// <summary>
        /// Angles are in half-turns because the value is multiplied by pi, so 0.5 is a quarter
        /// turn. Rotation.Z keeps only the last angle, while the vectors turn from where they
        /// already point, so repeated calls keep rotating. Example: from the initial vectors,
        /// RotateZ(0.5) turns RightVector from (1,0,0) to about (0,1,0).
        /// </summary>
        public void RotateZ(float angle)
        {
            Rotation.Z = angle;
            RightVector = (float)Math.Cos(Rotation.Z * Math.PI) * RightVector + (float)Math.Sin(Rotation.Z * Math.PI) * UpVector;
            RightVector.Normalize();

            UpVector = -1 * Vector3.Cross(Direction, RightVector);
        }
        /// <summary>
        /// Example: RotateY(0.5) sets Direction to about minus RightVector. RightVector is then
        /// rebuilt from the new Direction and UpVector.
        /// </summary>
        public void RotateY(float angle)
        {
            Rotation.Y = angle;
            Direction = (float)Math.Cos(Rotation.Y * Math.PI) * Direction - (float)Math.Sin(Rotation.Y * Math.PI) * RightVector;
            Direction.Normalize();

            RightVector = Vector3.Cross(Direction, UpVector);
        }

        /// <summary>
        /// Tilts Direction toward UpVector, then rebuilds UpVector so that it stays perpendicular
        /// to Direction and RightVector.
        /// </summary>
        public void RotateX(float angle)
        {
            Rotation.X = angle;
            Direction = (float)Math.Cos(Rotation.X * Math.PI) * Direction + (float)Math.Sin(Rotation.X * Math.PI) * UpVector;
            Direction.Normalize();

            UpVector = -1 * Vector3.Cross(Direction, RightVector);
        }


        /// <summary>
        /// The distance is subtracted, so a positive value moves against Direction.
        /// </summary>
        public void MoveForward(float Distance)
        {
            Position -= Direction * Distance;
        }

        public void StrafeRight(float Distance)
        {
            Position += RightVector * Distance;
        }
        public void MoveUpward(float Distance)
        {
            Position += UpVector * Distance;
        }
        public void Shake(float amount)
        {
            shake = new Vector3(0, 1, 0) * amount;
        }

        public Matrix4 GetCameraMatrix()
        {
            // Target must be set. Debug.Assert exists only in debug builds; otherwise a null
            // Target fails at its first access.
            Debug.Assert(Target != null, "Target camera" + Name + "has no target.");
            Vector3 target = new Vector3(Target.Position);
            // If there are several PRSAnimation children, the last one wins; with none, the
            // target's static position is used.
            foreach (SceneNode child in Target.Children)
            {
                if (child is PRSAnimation)
                {
                    PRSAnimation pa = (PRSAnimation)child;

                    target = pa.Position.getValue(Owner.CurrentFrame, Target.Position);
                }
            }
            Vector3 pos = GetPositionNow();
            Parser.GlobalVectors["camtarget"] = target;
            Parser.GlobalVectors["campos"] = pos;
            // Vector3.UnitZ as the up vector makes Z the vertical axis.
            Matrix4 v = Matrix4.LookAt(pos, target, Vector3.UnitZ);
            return v;
        }
        /// <summary>
        /// Saves both matrix stacks and leaves Modelview active; pair each call with PopMatrix.
        /// </summary>
        public void PushMatrix()
        {
            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
        }
        public void PopMatrix()
        {
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();
        }


        /// <summary>
        /// Uses a fixed 0.6 radian vertical field of view, near plane 0.2 and far plane 7000 with
        /// the configured aspect ratio, not the Fov, ClipNear and ClipFar fields. With no Target
        /// nothing is loaded, and the current projection stays.
        /// </summary>
        public void SetProjection()
        {
            Debug.Assert(Target != null, "Target camera" + Name + "has no target.");
            if (Target == null)
            {
            }
            else
            {
                GL.MatrixMode(MatrixMode.Projection);
                Matrix4 p = Matrix4.CreatePerspectiveFieldOfView(0.6f, Configuration.get().AspectRatio, 0.2f, 7000f);
                GL.LoadMatrix(ref p);
                GL.MatrixMode(MatrixMode.Modelview);
            }
        }


        /// <summary>
        /// Starts from the static Position. The last LooakatCameraAnimation child's position track,
        /// sampled at the scene's current frame, replaces it.
        /// </summary>
        public Vector3 GetPositionNow()
        {
            Vector3 pos = new Vector3(Position);
            foreach (SceneNode child in Children)
            {
                if (child is LooakatCameraAnimation)
                {
                    LooakatCameraAnimation pa = (LooakatCameraAnimation)child;
                    pos = pa.Position.getValue(Owner.CurrentFrame, Position);
                }
            }
            return pos;
        }

        /// <summary>
        /// Replaces the projection, then multiplies the look-at view onto the current Modelview
        /// matrix instead of loading it. Callers that want only the view must reset Modelview
        /// first.
        /// </summary>
        public void gluLookAt()
        {
            Debug.Assert(Target != null, "Target camera" + Name + "has no target.");
            if (Target == null)
            {
            }
            else
            {
                SetProjection();
                Vector3 target = new Vector3(Target.Position);
                foreach (SceneNode child in Target.Children)
                {
                    if (child is PRSAnimation)
                    {
                        PRSAnimation pa = (PRSAnimation)child;

                        target = pa.Position.getValue(Owner.CurrentFrame, Target.Position);
                    }
                }
                Vector3 pos = GetPositionNow();
                Matrix4 v = Matrix4.LookAt(pos, target, Vector3.UnitZ);
                GL.MultMatrix(ref v);
            }
        }
    }
}
