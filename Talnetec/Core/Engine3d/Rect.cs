/*
 * Axis-aligned 2D rectangle stored as two corner points, with geometry helpers and immediate-mode
 * OpenGL drawing. The + operators translate a rectangle or take the bounding box of two, and -
 * takes their overlap. Intersects and Hit test for overlap and containment. Intersects, Hit and
 * the drawing methods assume UpperLeft holds the smaller X and Y; Width and Height take absolute
 * values instead.
 */
using System;
using OpenTK;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core.Engine3d
{
    public class Rect
    {
        public Vector2 UpperLeft = new Vector2();
        public Vector2 LowerRight = new Vector2();

        public Rect()
        {
        }

        public Rect(Vector2 ul, Vector2 lr)
        {
            UpperLeft = ul;
            LowerRight = lr;
        }
        public Rect(float x1, float y1, float x2, float y2)
        {
            UpperLeft = new Vector2(x1, y1);
            LowerRight = new Vector2(x2, y2);
        }

        public Vector2 UpperRight
        {
            get
            {
                return new Vector2(LowerRight.X, UpperLeft.Y);
            }
        }
        public Vector2 LowerLeft
        {
            get
            {
                return new Vector2(UpperLeft.X, LowerRight.Y);
            }
        }

        public float X1
        {
            get { return UpperLeft.X; }
            // Vector2 is a struct, so these setters write straight into the corner field.
            set { UpperLeft.X = value; }
        }
        public float Y1
        {
            get { return UpperLeft.Y; }
            set { UpperLeft.Y = value; }
        }
        public float X2
        {
            get { return LowerRight.X; }
            set { LowerRight.X = value; }
        }
        public float Y2
        {
            get { return LowerRight.Y; }
            set { LowerRight.Y = value; }
        }
        public float Width
        {
            get
            {
                // Absolute difference, so the width stays positive even if the corners are stored
                // swapped.
                return Math.Abs(LowerRight.X - UpperLeft.X);
            }
        }
        public float Height
        {
            get
            {
                return Math.Abs(LowerRight.Y - UpperLeft.Y);
            }
        }

        public static Rect operator +(Rect r, Vector2 p)
        {
            return new Rect(r.UpperLeft.X + p.X, r.UpperLeft.Y + p.Y, r.LowerRight.X + p.X, r.LowerRight.Y + p.Y);
        }
        /// <summary>
        /// Smallest rectangle enclosing both: (0,0,10,10) + (5,5,20,8) gives (0,0,20,10).
        /// </summary>
        public static Rect operator +(Rect r1, Rect r2)
        {
            float x1 = r1.UpperLeft.X < r2.UpperLeft.X ? r1.UpperLeft.X : r2.UpperLeft.X;
            float x2 = r1.LowerRight.X > r2.LowerRight.X ? r1.LowerRight.X : r2.LowerRight.X;

            float y1 = r1.UpperLeft.Y < r2.UpperLeft.Y ? r1.UpperLeft.Y : r2.UpperLeft.Y;
            float y2 = r1.LowerRight.Y > r2.LowerRight.Y ? r1.LowerRight.Y : r2.LowerRight.Y;

            return new Rect(x1, y1, x2, y2);

        }
        /// <summary>
        /// Overlap of the two rectangles: (0,0,10,10) - (5,5,20,8) gives (5,5,10,8). Rectangles
        /// that do not intersect give a zero rectangle at the origin.
        /// </summary>
        public static Rect operator -(Rect r1, Rect r2)
        {
            if (r1.Intersects(r2))
            {
                float x1 = r1.UpperLeft.X < r2.UpperLeft.X ? r2.UpperLeft.X : r1.UpperLeft.X;
                float x2 = r1.LowerRight.X < r2.LowerRight.X ? r1.LowerRight.X : r2.LowerRight.X;

                float y1 = r1.UpperLeft.Y < r2.UpperLeft.Y ? r2.UpperLeft.Y : r1.UpperLeft.Y;
                float y2 = r1.LowerRight.Y < r2.LowerRight.Y ? r1.LowerRight.Y : r2.LowerRight.Y;
                return new Rect(x1, y1, x2, y2);
            }
            else
            {
                return new Rect(0, 0, 0, 0);
            }
        }

        public bool Intersects(Rect r)
        {
            // Touching edges count as intersecting, because only strictly greater or smaller
            // coordinates rule it out. For example, (0,0,10,10) and (10,0,20,10) intersect, and
            // their difference is the zero-width rectangle (10,0,10,10).
            return
               !(UpperLeft.X > r.LowerRight.X
              || LowerRight.X < r.UpperLeft.X
              || UpperLeft.Y > r.LowerRight.Y
              || LowerRight.Y < r.UpperLeft.Y);
        }

        public bool Hit(Vector2 p)
        {
            // Strict comparisons leave points on the border outside, and a rectangle with swapped
            // corners never reports a hit.
            if (p.X > UpperLeft.X && p.X < LowerRight.X && p.Y > UpperLeft.Y && p.Y < LowerRight.Y)
            {
                return true;
            }
            return false;
        }
        public override string ToString()
        {
            return "(" + UpperLeft + ", " + LowerRight + ")";
        }

        /// <summary>
        /// Outline as a closed line loop through the four corners. It issues its own Begin/End
        /// pair, so it must be called outside any other one.
        /// </summary>
        public void glDrawLines()
        {
            GL.Begin(BeginMode.LineLoop);
            GL.Vertex2(UpperLeft.X, UpperLeft.Y);
            GL.Vertex2(LowerRight.X, UpperLeft.Y);
            GL.Vertex2(LowerRight.X, LowerRight.Y);
            GL.Vertex2(UpperLeft.X, LowerRight.Y);
            GL.End();
        }

        /// <summary>
        /// Texture coordinates map (0,0) to UpperLeft and (1,1) to LowerRight, so a bound texture
        /// fills the rectangle exactly once.
        /// </summary>
        public void glDrawQuad()
        {
            GL.Begin(BeginMode.Quads);
            GL.TexCoord2(0, 0);
            GL.Vertex2(UpperLeft.X, UpperLeft.Y);
            GL.TexCoord2(1, 0);
            GL.Vertex2(LowerRight.X, UpperLeft.Y);
            GL.TexCoord2(1, 1);
            GL.Vertex2(LowerRight.X, LowerRight.Y);
            GL.TexCoord2(0, 1);
            GL.Vertex2(UpperLeft.X, LowerRight.Y);
            GL.End();
        }
    }
}
