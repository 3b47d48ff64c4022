/*
 * Holds a camera's position, orientation basis and lens settings and turns them into OpenGL
 * projection and view transforms. Move, the Rotate methods and MoveForward, StrafeRight and
 * MoveUpward edit Position and the Direction, RightVector and UpVector basis. DoCamera() passes
 * that basis to Glu.LookAt. DoCamera(float) does the same when manual is set; otherwise it reads
 * eye point, look-at point and roll from the keyframe channels in Path. SetProjection,
 * GetPositionNow and gluLookAt form a separate target-camera path that reads animation child nodes
 * at Owner.CurrentFrame and needs Target to be set.
 */
using System;
using OpenTK.Graphics;
using System.Diagnostics;
using Talnetec.Core.Mesh;

namespace Talnetec.Core.Math3d {
  public class Camera : SceneNode {
    /// <summary>
    /// When true, DoCamera(float) ignores Path and uses the free-look fields instead.
    /// </summary>
    public bool manual = false;
    public Vec3 Position;

    public CamTarget Target;

    public Vec3 Direction;
    //Also known as horisontal
    public Vec3 RightVector;
    public Vec3 UpVector;

    public Keyframer Path;

    /// <summary>
    /// Holds the last angle given to each Rotate method, in half-turns: the value is multiplied by
    /// π, so 0.5 means 90 degrees.
    /// </summary>
    public Vec3 Rotation;

    private Vec3 shake;

    public float Fov;
    public float ClipNear;
    public float ClipFar;
    public float AspectRatio;

    public bool  FogEnabled = false;
    public float FogNear;
    public float FogFar;
    public float[] FogColor = new float[3];
    public int   FogExponential;
    
    public Camera() {
      init();
    }

    public Camera(string name) {
      init();
      Name = name;
    }


    void init() {
      Position = new Vec3(0, 0, 0);
      Path = new Keyframer();
      this.Rotation = new Vec3(0, 0, 0);

      RightVector = new Vec3(1, 0, 0);
      UpVector = new Vec3(0, 1, 0);
      // Starts looking down -Z with a length of 4, which stays until RotateY or RotateX normalizes
      // it; DoCamera() aims at Position + Direction.
      Direction = new Vec3(0, 0, -4);
      
      Fov = 10;
      ClipNear = 2;
      ClipFar = 1500;
      AspectRatio = 4.0f / 3.0f;
      manual = false;
    }

    public void Move(Vec3 direction) {
      Position += direction;
    }

    public void RotateZ(float angle) {
      Rotation.Z = angle;
      // Each call turns the current basis by the angle rather than setting an absolute roll, so
      // two calls with 0.5 give 180 degrees. With angle 0.5, cos(π/2)=0 and sin(π/2)=1, so
      // RightVector becomes the old UpVector; UpVector is then rebuilt from Direction so the axes
      // stay perpendicular.
      RightVector = (RightVector * Math.Cos(Rotation.Z * Math.PI) + UpVector * Math.Sin(Rotation.Z * Math.PI)).Normalize();
      UpVector = -1 * Vec3.Cross(Direction, RightVector);
    }

    public void RotateY(float angle) {
      Rotation.Y = angle;
      // Yaws Direction toward -RightVector, then recomputes RightVector as Direction × UpVector so
      // it stays at right angles.
      Direction = (Direction * Math.Cos(Rotation.Y * Math.PI) - RightVector * Math.Sin(Rotation.Y * Math.PI)).Normalize();
      RightVector = Vec3.Cross(Direction, UpVector);
    }

    public void RotateX(float angle) {
      Rotation.X = angle;
      Direction = (Direction * Math.Cos(Rotation.X * Math.PI) + UpVector * Math.Sin(Rotation.X * Math.PI)).Normalize();
      UpVector = -1 * Vec3.Cross(Direction, RightVector);
    }

    public void MoveForward(float Distance) {
      Position += Direction * Distance;
    }

    public void StrafeRight(float Distance) {
      Position += RightVector * Distance;
    }

    public void MoveUpward(float Distance) {
      Position += UpVector * Distance;
    }
    public void Shake(float amount)
    {
      shake = new Vec3(0,1,0)*amount;
    }
    public void DoCamera() {
      Vec3 view = Position + Direction;
      GL.PointSize(20);
      // Resets whichever matrix is current and multiplies both the perspective and the view onto
      // it, so the caller chooses the matrix mode.
      GL.LoadIdentity();
      Glu.Perspective(Fov, AspectRatio, ClipNear, ClipFar);
      Glu.LookAt(
        Position.X, Position.Y, Position.Z,
	view.X, view.Y, view.Z,
	UpVector.X, UpVector.Y, UpVector.Z);
    }

    public void DoCamera(float keyFrame) {
      if(FogEnabled) {
        // Fog is only switched on here; this method does not turn it off when FogEnabled is false.
        GL.Enable(EnableCap.Fog);
        GL.Fog(FogParameter.FogStart, FogNear);
        GL.Fog(FogParameter.FogEnd, FogFar);
      }
      if(manual) {
        DoCamera();
      } else {
        // Each channel of Path is sampled separately at keyFrame.
        Vec3 from = new Vec3();
        from.X = Path[Keyframer.ChannelType.Pos_x].GetInterpolatedKeyframeNormalized(keyFrame);
        from.Y = Path[Keyframer.ChannelType.Pos_y].GetInterpolatedKeyframeNormalized(keyFrame);
        from.Z = Path[Keyframer.ChannelType.Pos_z].GetInterpolatedKeyframeNormalized(keyFrame);
        Vec3 to = new Vec3();
        to.X = Path[Keyframer.ChannelType.Look_x].GetInterpolatedKeyframeNormalized(keyFrame);
        to.Y = Path[Keyframer.ChannelType.Look_y].GetInterpolatedKeyframeNormalized(keyFrame);
        to.Z = Path[Keyframer.ChannelType.Look_z].GetInterpolatedKeyframeNormalized(keyFrame);
        float roll = Path[Keyframer.ChannelType.Roll].GetInterpolatedKeyframeNormalized(keyFrame);

        // This path does no LoadIdentity, so projection, roll and view are multiplied onto the
        // current matrix. The roll is in degrees about Z and is applied in eye space, after
        // LookAt.
        Glu.Perspective(Fov, AspectRatio, ClipNear, ClipFar);
        GL.Rotate(roll, 0, 0, 1);
        Glu.LookAt(
          from.X, from.Y, from.Z,
	  to.X, to.Y, to.Z,
	  UpVector.X, UpVector.Y, UpVector.Z);
      }
    }

    public void PushMatrix() {
      // Saves projection, then modelview; PopMatrix restores them in reverse order, and both leave
      // modelview current.
      GL.MatrixMode(MatrixMode.Projection);
      GL.PushMatrix();
      GL.MatrixMode(MatrixMode.Modelview);
      GL.PushMatrix();
    }

    public void PopMatrix() {
      GL.MatrixMode(MatrixMode.Modelview);
      GL.PopMatrix();
      GL.MatrixMode(MatrixMode.Projection);
      GL.PopMatrix();
      GL.MatrixMode(MatrixMode.Modelview);
    }

    public void SetProjection() {
      // Debug.Assert only fires in debug builds; otherwise a missing Target makes this return with
      // no projection set.
      Debug.Assert(Target != null, "Target camera" + Name + "has no target.");
      if(Target == null) return;

      GL.MatrixMode(MatrixMode.Projection);
      {
        GL.LoadIdentity();
        // Uses fixed constants, not the Fov, AspectRatio or clip fields.
        Glu.Perspective(34.51599884033203, 4.0/3, 0.2f, 7000.0);
      }
      GL.MatrixMode(MatrixMode.Modelview);
    }

    public Vec3 GetPositionNow() {
    	Vec3 position = new Vec3(this.Position);
    	
    	// The last LooakatCameraAnimation child wins, and with none the copy of Position is
    	// returned. Owner must be set when such a child exists.
    	foreach(SceneNode node in Children) {
        if(node is LooakatCameraAnimation) {
          LooakatCameraAnimation anim = (LooakatCameraAnimation) node;
          position = anim.Position.getValue(Owner.CurrentFrame, this.Position);
        }
      }
		 	return position;
    }

    public void gluLookAt() {
      Debug.Assert(Target != null, "Target camera" + Name + "has no target.");
      if(Target == null) return;

      // SetProjection leaves modelview current, so the LookAt below is multiplied onto whatever
      // the modelview matrix already holds.
      SetProjection();
      Vec3 view = new Vec3(Target.Position);

      // The target's last PRSAnimation child sets the look-at point for the current frame.
      foreach(SceneNode node in Target.Children) {
        if(node is PRSAnimation) {
          PRSAnimation anim = (PRSAnimation) node;
          view = anim.Position.getValue(Owner.CurrentFrame, Target.Position);
        }
      }

	  	Vec3 tmpPosition = GetPositionNow();
      // World Z is the up vector here, not UpVector.
      Glu.LookAt(
        tmpPosition.X, tmpPosition.Y, tmpPosition.Z,
		    view.X, view.Y, view.Z,
		    0, 0, 1);
    }

    public override string ToString() {
      string str = "";
      str += "path : " +Path;
      return str;
    }
  }
}
