/*
 * Tao-based camera node working with Vec3. DoCamera(keyFrame) is the per-frame entry point. It
 * first sets up fog if that is enabled, then either uses the free-fly vectors through DoCamera()
 * or samples the Path keyframe channels for eye, look-at point and roll. SetProjection and
 * gluLookAt give a separate target-based view that follows animation children at
 * Owner.CurrentFrame. The Rotate and Move methods change only the free-fly vectors.
 */
using System;

using Tao.OpenGl;

using Talnetec.Core.Mesh;

namespace Talnetec.Core.Math3d
{
	public class Camera : SceneNode
    {
        public bool manual;

        public Vec3 Position;

        public CamTarget Target;

        // The direction of the forward (-Z) vector which defines
        // where we are looking
        public Vec3 Direction;

        // The right vector which defines which way is right calculated
        // from the Direction and the UpVector with the cross product
        public Vec3 RightVector;

        // Is the work of the Mouse-Y which tells us which way is
        // up or down.  Normally it is the Y vector (0, 1, 0)
        public Vec3 UpVector;

        public Keyframer Path;

        public Vec3 Rotation;
        private Vec3 shake;

        public bool FogEnabled = false;
        public float[] FogColor = new float[4];

        // Camera FOV, ClipNear, ClipFar, AspectRatio
        //   tells us how and what perspective to view the
        //   world
        public float Fov;
        public float ClipNear;
        public float ClipFar;
        public float AspectRatio;
        public float FogNear;
        public float FogFar;
        public int FogExponential;

        public Camera()
		{
			init();
		}

        public Camera(String name)
        {
            init();
            Name = name;
        }
		
		private void init()
		{
			// Position vector of where we are
			Position = new Vec3(0, 0, 0);
            // Path starts as an empty Keyframer rather than null.
            Path = new Keyframer();

			Rotation = new Vec3(0, 0, 0);

			// I initialize these variables to the OpenGL
			// coordinate system defaults or as normal as
			// I can. :)  
			// Right vector defined as pointing to the Right
			RightVector = new Vec3(1, 0, 0);
			// UpVector defined as pointing up (bet you didn't
			// know that.) :)
			UpVector = new Vec3(0, 1, 0);
			// I preset the Direction vector to (0, 0, -4).
			// This points the (-Z -> up) vector and some distance
			// along the zAxis so you can see something when the
			// viewport is initialized.
			Direction = new Vec3(0, 0 , -4);

			Fov = 10;
			ClipNear = 2;
			ClipFar = 1500;
			// A 4:3 default, which DoCamera passes to gluPerspective.
			AspectRatio = 1.333333333333f;

            manual = false;
		}

        public void Move(Vec3 direction)
        {
            Position += direction;
        }

        /// <summary>
        /// Angles are in half-turns, multiplied by pi, so 0.5 is a quarter turn. Each call turns
        /// RightVector again from where it points now, and Rotation.Z keeps only the last value.
        /// UpVector is then rebuilt from Direction and the new RightVector.
        /// </summary>
        public void RotateZ(float angle)
        {
            Rotation.Z = angle;

            RightVector = ((RightVector * Math.Cos(Rotation.Z * Math.PI)) + (UpVector * Math.Sin(Rotation.Z * Math.PI))).Normalize();

            UpVector = -1 * Vec3.Cross(Direction, RightVector);
        }

        public void RotateY(float angle)
        {
            Rotation.Y = angle;
            // Example: RotateY(0.5) turns Direction to about minus RightVector, normalized.
            // RightVector is recomputed from the new Direction and UpVector.
            Direction = ((Direction * Math.Cos(Rotation.Y * Math.PI)) - (RightVector * Math.Sin(Rotation.Y * Math.PI))).Normalize();

            RightVector = Vec3.Cross(Direction, UpVector);
        }

        public void RotateX(float angle)
        {
            Rotation.X = angle;

            Direction = ((Direction * Math.Cos(Rotation.X * Math.PI)) + (UpVector * Math.Sin(Rotation.X * Math.PI))).Normalize();

            UpVector = -1 * Vec3.Cross(Direction, RightVector);
        }

        public void MoveForward(float Distance)
        {
            // The distance is added, so a positive value moves along Direction.
            Position += Direction * Distance;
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
            shake = new Vec3(0, 1, 0) * amount;
        }

        /// <summary>
        /// Loads identity on the current matrix first, then applies perspective followed by the
        /// look-at view toward Position plus Direction. Example: in the initial state the eye at
        /// (0,0,0) looks at (0,0,-4).
        /// </summary>
        public void DoCamera()
        {
            Vec3 center = Position + Direction;

            // The point size stays in GL state for any later point drawing.
            Gl.glPointSize(20);

            Gl.glLoadIdentity();

            Glu.gluPerspective(Fov, AspectRatio, ClipNear, ClipFar);

            Glu.gluLookAt(Position.X, Position.Y, Position.Z,
                          center.X, center.Y, center.Z,
                          UpVector.X, UpVector.Y, UpVector.Z);
        }

        public void DoCamera(float keyFrame)
        {
            // Fog is set before the view in both branches. FogExponential 0 picks linear fog and
            // any other value picks exponential. Start and end are passed either way, although GL
            // uses them only in linear mode.
            if (FogEnabled)
            {
                Gl.glEnable(Gl.GL_FOG);

                if (FogExponential == 0)
                    Gl.glFogf(Gl.GL_FOG_MODE, Gl.GL_LINEAR);
                else
                    Gl.glFogf(Gl.GL_FOG_MODE, Gl.GL_EXP);

                Gl.glFogf(Gl.GL_FOG_START, FogNear);
                Gl.glFogf(Gl.GL_FOG_END, FogFar);
                Gl.glFogfv(Gl.GL_FOG_COLOR, FogColor);
            }
            if (manual)
            {
                DoCamera();
            }
            else
            {
                // Each component comes from its own keyframe channel sampled at keyFrame. This
                // branch ignores Position and Direction but still uses UpVector.
                Vec3 position = new Vec3();
                position.X = Path[Keyframer.ChannelType.Pos_x].GetInterpolatedKeyframeNormalized(keyFrame);
                position.Y = Path[Keyframer.ChannelType.Pos_y].GetInterpolatedKeyframeNormalized(keyFrame);
                position.Z = Path[Keyframer.ChannelType.Pos_z].GetInterpolatedKeyframeNormalized(keyFrame);

                Vec3 lookAt = new Vec3();
                lookAt.X = Path[Keyframer.ChannelType.Look_x].GetInterpolatedKeyframeNormalized(keyFrame);
                lookAt.Y = Path[Keyframer.ChannelType.Look_y].GetInterpolatedKeyframeNormalized(keyFrame);
                lookAt.Z = Path[Keyframer.ChannelType.Look_z].GetInterpolatedKeyframeNormalized(keyFrame);

                float roll = Path[Keyframer.ChannelType.Roll].GetInterpolatedKeyframeNormalized(keyFrame);

                // Unlike DoCamera(), this branch loads no identity, so perspective, roll and
                // look-at multiply onto the current matrix. The roll goes to glRotated, so it is
                // in degrees, and it spins the image about the viewing axis after the look-at
                // transform.
                Glu.gluPerspective(Fov, AspectRatio, ClipNear, ClipFar);
                Gl.glRotated(roll, 0, 0, 1);
                                Glu.gluLookAt(position.X, position.Y, position.Z,
                          lookAt.X, lookAt.Y, lookAt.Z,
                          UpVector.X, UpVector.Y, UpVector.Z);
            }
        }

        public void PushMatrix()
        {
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPushMatrix();
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPushMatrix();
        }

        /// <summary>
        /// Pops Modelview, then Projection, and ends with Modelview active, matching PushMatrix.
        /// </summary>
        public void PopMatrix()
        {
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
            Gl.glPopMatrix();
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glPopMatrix();
            Gl.glMatrixMode(Gl.GL_MODELVIEW);
        }

        /// <summary>
        /// Without a Target nothing changes. Otherwise the projection is reset to a fixed
        /// perspective rather than the Fov, AspectRatio and clip fields, and Modelview is left
        /// active.
        /// </summary>
        public void SetProjection()
        {
            if (Target == null)
                return;
            
            // fov stuffz!
            Gl.glMatrixMode(Gl.GL_PROJECTION);
            Gl.glLoadIdentity();

            Glu.gluPerspective(34.51599884033203, 1.3333333333333, .20000000298023, 7000);

            Gl.glMatrixMode(Gl.GL_MODELVIEW);
        }

        /// <summary>
        /// Takes the last LooakatCameraAnimation child's position at Owner.CurrentFrame, or else a
        /// copy of Position.
        /// </summary>
        public Vec3 GetPositionNow()
        {
            Vec3 pos = new Vec3(Position);
            foreach (SceneNode child in Children)
            {
                if (child is LooakatCameraAnimation)
                {
                    LooakatCameraAnimation node = child as LooakatCameraAnimation;
                    pos = node.Position.getValue(Owner.CurrentFrame, Position);
                }
            }
            return pos;
        }

        /// <summary>
        /// Resets the projection, then multiplies a Z-up view onto the current Modelview matrix.
        /// The target's last PRSAnimation child supplies the target's animated position.
        /// </summary>
        public void gluLookAt()
        {
            if (Target == null) 
                return;
            
            SetProjection();

            Vec3 at = new Vec3(Target.Position);
            foreach (SceneNode child in Target.Children)
            {
                if (child is PRSAnimation)
                {
                    PRSAnimation node = child as PRSAnimation;
                    at = node.Position.getValue(Owner.CurrentFrame, Target.Position);
                }
            }

            Vec3 eye = GetPositionNow();
            Glu.gluLookAt(eye.X, eye.Y, eye.Z, at.X, at.Y, at.Z,
                          0, 0, 1);
        }

        public override string ToString()
        {
            string x = "";
            x += "path : " + Path;
            return x;
        }
	}
}
