/*
 * Holds a rotation as plain angle fields and applies it to the current OpenGL matrix. The
 * operators work component by component, so rotations can be added, subtracted, negated and scaled
 * like vectors.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core.Engine3d
{
    public class Rotation
    {
        /// <summary>
        /// Carried through every operator, but glLoad does not use it.
        /// </summary>
        public float UpVector;
        public float X;
        public float Y;
        public float Z;
        public float Roll;

        public Rotation()
        {
        }

        public Rotation(float roll, float upVector, float x, float y, float z)
        {
            UpVector = upVector;
            X = x;
            Y = y;
            Z = z;
            Roll = roll;
        }

        /// <summary>
        /// GL.Rotate takes degrees and multiplies onto the current matrix, so vertices are turned
        /// by Roll first, then Z, Y and X. Roll and Z share the Z axis, so they simply add.
        /// </summary>
        public void glLoad()
        {
            GL.Rotate(X, 1, 0, 0);
            GL.Rotate(Y, 0, 1, 0);
            GL.Rotate(Z, 0, 0, 1);
            GL.Rotate(Roll, 0, 0, 1);
        }

        public static Rotation operator -(Rotation v)
        {
            return new Rotation(-v.Roll, -v.UpVector, -v.X, -v.Y, -v.Z);
        }

        public static Rotation operator *(Rotation v, float scale)
        {
            return new Rotation(
                v.Roll * scale,
                v.UpVector * scale,
                v.X * scale,
                v.Y * scale,
                v.Z * scale);
        }

        public static Rotation operator *(float scale, Rotation v)
        {
            return new Rotation(
                v.Roll * scale,
                v.UpVector * scale,
                v.X * scale,
                v.Y * scale,
                v.Z * scale);
        }
        public static Rotation operator -(Rotation v1, Rotation v2)
        {
            return new Rotation(
                v1.Roll - v2.Roll,
                v1.UpVector - v2.UpVector,
                v1.X - v2.X,
                v1.Y - v2.Y,
                v1.Z - v2.Z);
        }

        public static Rotation operator +(Rotation v1, Rotation v2)
        {
            return new Rotation(
                v1.Roll + v2.Roll,
                v1.UpVector + v2.UpVector,
                v1.X + v2.X,
                v1.Y + v2.Y,
                v1.Z + v2.Z);
        }



        /// <summary>
        /// Roll and UpVector are left out of the text.
        /// </summary>
        public override string ToString()
        {
            return "x:" + X + "y:" + Y + "z:" + Z + "\n";
        }
    }
}
