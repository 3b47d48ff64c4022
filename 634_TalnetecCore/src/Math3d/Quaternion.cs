/*
 * Represents a quaternion used for rotations. It offers in-place normalizing, the Hamilton
 * product, conversion to a rotation matrix and Euler angles, building from three angles, and
 * applying itself to the current OpenGL matrix. LoadEuler, Normalize and glMul change the
 * instance, while operator* and ToMatrix return new objects.
 */
using System;
using OpenTK.Graphics;

namespace Talnetec.Core.Math3d {
  public class Quaternion {
    public float X, Y, Z, W;

    public Quaternion() {}
    public Quaternion(float x, float y, float z, float w) {
      X = x; Y = y; Z = z; W = w;
    }

    public Quaternion Normalize() {
      float len = (float)Math.Sqrt(X * X + Y * Y + Z * Z + W * W);
      // A zero quaternion is left unchanged rather than divided by zero.
      if(len != 0) {
        X /= len;
        Y /= len;
        Z /= len;
        W /= len;
      }
      return this;
    }

    public static Quaternion operator*(Quaternion q1, Quaternion q2) {
      Quaternion q = new Quaternion();
      // Hamilton product q1·q2; the order matters.
      q.W = q1.W * q2.W - q1.X * q2.X - q1.Y * q2.Y - q1.Z * q2.Z;
      q.X = q1.W * q2.X + q1.X * q2.W + q1.Y * q2.Z - q1.Z * q2.Y;
      q.Y = q1.W * q2.Y + q1.Y * q2.W + q1.Z * q2.X - q1.X * q2.Z;
      q.Z = q1.W * q2.Z + q1.Z * q2.W + q1.X * q2.Y - q1.Y * q2.X;

      return q;
    }

    public Matrix ToMatrix() {
      Matrix mat = new Matrix();

      // Writes only the 3x3 rotation part, using formulas that assume a unit quaternion.
      mat[0,0] = 1 - 2 * Y * Y - 2 * Z * Z;
      mat[1,0] = 2 * X * Y - 2 * W * Z;
      mat[2,0] = 2 * X * Z + 2 * W * Y;

      mat[0,1] = 2 * X * Y + 2 * W * Z;
      mat[1,1] = 1 - 2 * X * X - 2 * Z * Z;
      mat[2,1] = 2 * Y * Z - 2 * W * X;

      mat[0,2] = 2 * X * Z - 2 * W * Y;
      mat[1,2] = 2 * Y * Z + 2 * W * X;
      mat[2,2] = 1 - 2 * X * X - 2 * Y * Y;

      return mat;
    }

    public Vec3 Euler {
      get {
        Vec3 mat = new Vec3();

        // Math.Atan, unlike Atan2, limits X and Z to -π/2..π/2, and Asin gives NaN outside -1..1.
        mat.X = (float)Math.Atan(2 * (W * Z - X * Y) / (W * W + X * X - Y * Y - Z * Z));
        mat.Y = (float)Math.Asin(2 * (W * Y + X * Z));
        mat.Z = (float)Math.Atan(2 * (W * X - Y * Z) / (W * W - X * X - Y * Y + Z * Z));

        return mat;
      }
      set {
        throw new Error("Not implemented");
      }
    }

    public void LoadEuler(float pitch, float roll, float yaw) {
      float cyaw = (float) Math.Cos(pitch / 2);
      float cpitch = (float) Math.Cos(roll / 2);
      float croll = (float) Math.Cos(yaw / 2);

      float syaw = (float) Math.Sin(pitch / 2);
      float spitch = (float) Math.Sin(roll / 2);
      float sroll = (float) Math.Sin(yaw / 2);

      Quaternion fH = new Quaternion(syaw, 0, 0, cyaw);
      Quaternion fP = new Quaternion(0, spitch, 0, cpitch);
      Quaternion fR = new Quaternion(0, 0, sroll, croll);
      // Half-angles of the first, second and third arguments give rotations about X, Y and Z,
      // multiplied in that order.
      Quaternion final = fH * fP *fR;

      this.X = final.X;
      this.Y = final.Y;
      this.Z = final.Z;
      this.W = final.W;
    }

    public void glMul() {
      Normalize();

      float sqrLen = X * X + Y * Y + Z * Z;
      // A zero vector part means no rotation, so nothing is applied.
      if(sqrLen == 0) {
        return;
      }
      // The angle is 2·acos(W) in degrees; W = 0.7071 gives 2·π/4, which is 90. glRotate
      // normalizes the axis, so dividing by the squared length only rescales it.
      GL.Rotate(Math.Acos(W) * 2 * 360 / (Math.PI * 2), X / sqrLen, Y / sqrLen, Z / sqrLen);
    }
  }
}
