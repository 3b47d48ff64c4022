/*
 * Simulates a flock of 2D boids led loosely by a red commander boid and draws them with
 * immediate-mode OpenGL. FlockPool owns the boid list and the weighting factors. Each Update works
 * out a time step from the previous timer value and resets the flock when the timer is near zero.
 * Every boid then recomputes its direction from its neighbours and the commander before moving.
 * The commander circles at a fixed speed and moves last, so the boids see its previous position.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;
using OpenTK;

namespace Talnetec.Effects
{
    /// <summary>
    /// A single boid holding position, velocity and colour; it reads the other boids and the
    /// weighting factors through the pool passed at construction.
    /// </summary>
    public class Flockje
    {
        FlockPool pool;
        public OpenTK.Vector2 Position;
        public OpenTK.Vector2 DirectionVector;

        /// <summary>
        /// Compared against squared distance, so the neighbour radius is 8 units.
        /// </summary>
        public float MaxDist = 64.0f;

        public OpenTK.Vector4 Color2 = new OpenTK.Vector4() { X = 1, Y = 1, Z = 1, W = 1 };


        public Flockje(FlockPool pool, float x, float y, float dx, float dy)
        {
            this.pool = pool;
            this.Position = new OpenTK.Vector2(x, y);
            this.DirectionVector = new OpenTK.Vector2(dx, dy);
        }

        public void UpdatePosition(float deltaTime)
        {
            this.Position += this.DirectionVector * deltaTime;
        }


        /// <summary>
        /// Replaces DirectionVector with a weighted sum of three neighbour averages. Because the
        /// pool updates boids one at a time, later boids read the vectors and positions that
        /// earlier boids have already changed.
        /// </summary>
        public void Update(Flockje cmdr)
        {
            OpenTK.Vector2 alignment = new OpenTK.Vector2();
            int count = 0;

            // Alignment;
            foreach (Flockje p in pool.Flocks)
            {
                Flockje p2 = p as Flockje;
                if ((this.Position - p2.Position).LengthSquared < this.MaxDist)
                {
                    if(p2!=this)
                    {
                        alignment += p2.DirectionVector;
                        count++;
                    }
                }
            }
            // The commander counts as a neighbour for alignment only, not for separation or
            // cohesion.
            if ((this.Position - cmdr.Position).LengthSquared < this.MaxDist)
            {
                alignment += cmdr.DirectionVector;
                count++;
            }
            if (count > 0)
                alignment *= 1.0f / (float)count; // normalize



            // Seperation
            OpenTK.Vector2 seperation = new OpenTK.Vector2();
            count = 0;
            // Seperation;
            foreach (Flockje p in pool.Flocks)
            {
                Flockje p2 = p as Flockje;
                if ((this.Position - p2.Position).LengthSquared < this.MaxDist)
                {
                    if (p2 != this)
                    {
                        seperation += (this.Position - p2.Position);
                        count++;
                    }
                }
            }
            if (count > 0)
            {
                seperation *= 1.0f / (float)count; // normalize
            }




            // Cohesion
            OpenTK.Vector2 cohesion = new OpenTK.Vector2();
            count = 0;
            // Cohesion;
            foreach (Flockje p in pool.Flocks)
            {
                Flockje p2 = p as Flockje;
                if ((this.Position - p2.Position).LengthSquared < this.MaxDist)
                {
                    if (p2 != this)
                    {
                        cohesion += p2.Position;
                        count++;
                    }
                }
            }
            if (count > 0)
            {
                cohesion *= 1.0f / (float)count; // normalize
                // Turns the neighbour centroid into the offset from it to this boid; a boid at
                // (2,0) with its centroid at (0,0) gets a cohesion of (2,0).
                cohesion = this.Position - cohesion;
            }

            DirectionVector =
                seperation * -1.0f * pool.SeperationFactor +
                alignment * pool.AlignmentFactor +
                cohesion * pool.CohesionFactor;
        }


        public void Render()
        {
            // The tail line uses a fifth of the colour, alpha included, and trails behind the boid
            // by 1% of its velocity.
            GL.Color4(this.Color2 * 0.2f);
            GL.Begin(BeginMode.Lines);
            GL.Vertex2(this.Position.X, this.Position.Y);
            GL.Vertex2(this.Position.X - this.DirectionVector.X * 0.01f, this.Position.Y - this.DirectionVector.Y * 0.01f);
            GL.End();

            GL.Color4(this.Color2);
            GL.Begin(BeginMode.Points);
            GL.Vertex2(this.Position.X, this.Position.Y);
            GL.End();
        }


        public override string ToString()
        {
            return string.Format("{0} {1}", this.Position, this.DirectionVector);
        }
    }
    public class FlockPool
    {
        private List<Flockje> flocks = new List<Flockje>();
        public List<Flockje> Flocks
        {
            get { return this.flocks; }
        }

        // Factors for cohesion / alignment / seperation
        public float CohesionFactor = 10.0f;
        public float AlignmentFactor = 0.99f;
        public float SeperationFactor = 10.5f;
        /// <summary>
        /// The fixed seed makes every Reset place the boids in the same spots.
        /// </summary>
        public int Seed = 666;

        private float speed = 10.0f;


        public Flockje DerCommander;


        float lastTime = 0.0f;
        /// <summary>
        /// Builds count boids at rest, spread uniformly from -8 to 8 on each axis, adds the red
        /// commander at the origin, and clears the stored time.
        /// </summary>
        public void Reset(int count)
        {
            Random rnd = new Random(Seed);
            flocks.Clear();
            for (int i = 0; i < count; i++)
            {
                float x = (float)(rnd.NextDouble() - 0.5) * 16;
                float y = (float)(rnd.NextDouble() - 0.5) * 16;
                Flockje p = new Flockje(this, x, y, 0.0f, 0.0f);
                flocks.Add(p);
            }

            this.DerCommander = new Flockje(this, 0.0f, 0.0f, 0.0f, 0.0f);
            this.DerCommander.Color2 = new OpenTK.Vector4()
            {
                X = 1.0f,
                Y = 0.0f,
                Z = 0.0f,
                W = 1.0f
            };


            lastTime = 0.0f;
        }

        public void Render()
        {
            GL.PushMatrix();
            GL.LoadIdentity();
            // Scaling by 0.05 maps the ±16 boundary box to ±0.8 of the view.
            GL.Scale(0.05, 0.05, 0.05);

            GL.LineWidth(10.0f);
            GL.Begin(BeginMode.LineLoop);
            GL.Vertex2(-16, -16);
            GL.Vertex2(-16, 16);
            GL.Vertex2(16, 16);
            GL.Vertex2(16, -16);
            GL.End();

            GL.LineWidth(2.0f);
            GL.PointSize(4.0f);
            foreach (Flockje p in flocks)
            {
                p.Render();
            }
            this.DerCommander.Render();
            GL.PopMatrix();
        }

        public void Update(float timer)
        {
            // The step is computed before any reset, so on the frame that resets, the new boids
            // still move by the difference from the old timer.
            float deltaTime = lastTime - timer;
            lastTime = timer;

            if ((timer) < 0.01f)
            {
                this.Reset(50);
            }

            foreach (Flockje p in flocks)
            {
                p.Update(this.DerCommander);
                p.UpdatePosition(deltaTime);
            }

            {
                // The commander's velocity turns on a circle of radius 300 at 50 radians per timer
                // unit.
                this.DerCommander.DirectionVector.X = (float)Math.Cos(timer * 50.0) * 300.0f;
                this.DerCommander.DirectionVector.Y = (float)Math.Sin(timer * 50.0) * 300.0f;

                this.DerCommander.UpdatePosition(deltaTime);
            }
        }
    }
}
