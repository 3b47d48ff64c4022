/*
 * Renders a pooled particle effect. Each Draw evaluates the x, y and z expressions at timer to
 * place the emitter, then grows or trims the list of Part objects to match Number. Any part whose
 * death time has passed is respawned at the current emitter position. Each part is drawn as a
 * textured quad through a shader fed the texture and gradient. A Part stores its start point,
 * direction, spin and size, and derives its motion, rotation and alpha from Age, the fraction of
 * its lifetime elapsed on the wall clock.
 */
using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics;
using Talnetec.Core;
using Talnetec.Core.Math3d;

namespace Talnetec.Effects
{
    public class Particle : Effect
    {
        /// <summary>
        /// Tracks partlist.Count; Draw compares it with Number to decide how many parts to add or
        /// remove.
        /// </summary>
        int lastAmount = 0;

        [Parameter(Min = 0, Max = 100)]
        public float Life = 10f;
        
        [Parameter(Min = 0, Max = 100)]
        public float LifeVar;

        [Parameter(Min = 0, Max = 100)]
        public float Bounce;

        [Parameter(Min = 0, Max = 100)]
        public float BounceVar;

        [Parameter(Min = 0, Max = 100)]
        public float Number = 87;

        [Parameter(Min = 0, Max = 100)]
        public float MotionRandomness = 60;

        [Parameter(Min = 0, Max = 100)]
        public float MotionRandomnessVar = 12;

        [Parameter(Min = 0, Max = 100)]
        public float Size = 20;

        [Parameter(Min = 0, Max = 100)]
        public float SizeVar = 15;

        [Parameter(Min = -300, Max = 300)]
        public float Spin = -300;

        [Parameter(Min = 0, Max = 600)]
        public float SpinVar = 600;

        [Parameter(Min = 0, Max = 1)]
        public float Velocity = 1;

        [Parameter(Min = 0, Max = 1)]
        public float VelocityVar = 0.1f;

        [Parameter(Min = 0, Max = 100)]
        public float Visibility = 100;

        [Parameter(Min = -100, Max = 100)]
        public float Weight = -30;

        [Parameter(Min = 0, Max = 100)]
        public float WeightVar = 15;

        [Parameter]
        public string Mode = "add";

        [Parameter]
        public Parser x = new Parser("s(t*0.1)");

        [Parameter]
        public Parser y = new Parser("c(t*0.1)");

        [Parameter]
        public Parser z = parser0;

        static Parser parser0 = new Parser("0");

        static Parser parser1 = new Parser("1");

        [Parameter]
        public Texture gradient;

        [Parameter]
        public Texture texture;

        Random rnd = new Random();

        Shader shader;

        public Particle()
        {
            Console.WriteLine("Particle constructor called");
            // The shader is compiled once per instance here and bound around the particle loop in
            // Draw.
            shader = new Shader();
            shader.SetVertex("data/parti.vert");
            shader.SetFragment("data/parti.frag");
            shader.Build();
        }

        ~Particle()
        {
            Console.WriteLine("Particle deinit called");
        }

        List<Part> partlist = new List<Part>();

        [Parameter]
        public float timer;

        class Part
        {
            public Vec3 Position;
            public Vec3 Direction;
            public TimeSpan Ttl;

            public float Spin;

            public float Size;

            public float Alpha = 1f;

            public float Age
            {
                get
                {
                    // Fraction of life elapsed: 0 at spawn, 1 at Death, and above 1 once past it.
                    // With a 10 ms Ttl and 4 ms left, Age is 1 - 4/10 = 0.6.
                    return 1f - (Death - DateTime.Now).Ticks / (float)Ttl.Ticks;
                }
            }

            public DateTime Death = DateTime.Now;

            public void Draw()
            {
                // A Part whose Ttl was never set would give a non-finite Age from 0/0, so it is
                // not drawn.
                if (Ttl.Ticks == 0)
                    return;

                (Position + Direction * Age).glTranslate();
                // Alpha rises with Age, so a part starts transparent and reaches its full Alpha at
                // death, while moving linearly along Direction.
                GL.Color4(1f, 1f, 1f, Age * Alpha);

                // Rotates by up to Spin degrees around the view axis by the end of the part's
                // life.
                GL.Rotate(Age * Spin, 0, 0, 1);

                // Size acts as a percentage: a Size of 20 gives a quad spanning -0.2 to 0.2.
                GL.Scale(Size / 100, Size / 100, Size / 100);
                GL.Begin(BeginMode.Quads);
                GL.TexCoord2(0, 1);
                GL.Vertex2(-1, -1);

                GL.TexCoord2(1, 1);
                GL.Vertex2(1, -1);

                GL.TexCoord2(1, 0);
                GL.Vertex2(1, 1);

                GL.TexCoord2(0, 0);
                GL.Vertex2(-1, 1);
                GL.End();
            }
        }
        float xP;
        float yP;
        float zP;
        float lifeP;

        /// <summary>
        /// Resets pp in place at the emitter point computed in Draw, so xP, yP and zP must be set
        /// first. Direction is a random unit vector scaled to Velocity plus or minus VelocityVar/2.
        /// Spin and Size vary by plus or minus half their Var the same way, so the default Spin
        /// lands in [-600, 0).
        /// </summary>
        Part setParticle(Part pp)
        {
            pp.Position = new Vec3(xP, yP, zP);
            float cx = (float)rnd.NextDouble() - 0.5f;
            float cy = (float)rnd.NextDouble() - 0.5f;
            float cz = (float)rnd.NextDouble() - 0.5f;
            Vec3 dir = new Vec3(cx, cy, cz).Normalize();
            pp.Direction = dir * ((-0.5 + rnd.NextDouble()) *
                VelocityVar + Velocity);
            pp.Ttl = TimeSpan.FromMilliseconds(Life + LifeVar * (-0.5 + rnd.NextDouble()));
            // Life and LifeVar are milliseconds. A non-positive result, such as Life 0 and LifeVar
            // 100 drawing -30, is raised to 1 ms so Age never divides by zero.
            if (pp.Ttl.Ticks <= 0)
                pp.Ttl = TimeSpan.FromMilliseconds(1);
            pp.Death = DateTime.Now + pp.Ttl;
            pp.Spin = (float)(Spin + (-0.5 + rnd.NextDouble()) * SpinVar);
            pp.Size = (float)(Size + (-0.5 + rnd.NextDouble()) * SizeVar);
            return pp;
        }

        public override object Draw()
        {
			// Variable 0 of each expression is set to timer before they are evaluated below.
			x.SetVar(0, timer);
			y.SetVar(0, timer);
			z.SetVar(0, timer);
			GL.PushMatrix();
            GL.LoadIdentity();
            GL.Enable(EnableCap.Blend);
            // With depth testing off and blending on, overlapping quads blend rather than hide one
            // another.
            GL.Disable(EnableCap.DepthTest);
            
            Texture.BlendMode(Mode);

            float vis = Visibility / 100;
            GL.Color4(1f, 1f, 1f, vis);
            xP = x.Calculate();
            yP = y.Calculate();
            zP = z.Calculate();
            lifeP = Life;
            
            
            // Number is truncated, so 87.9 keeps 87 parts.
            int newAmount = (int)Number;
            // create new particles
            if (lastAmount < newAmount)
            {
                while (lastAmount < newAmount)
                {
                    Part tt = new Part();
                    setParticle(tt);
					// The first lifetime is shortened by a random fraction so the initial batch
					// expires at staggered times rather than all together.
					tt.Ttl = TimeSpan.FromTicks((long)(tt.Ttl.Ticks * rnd.NextDouble()));
                    tt.Death = DateTime.Now + tt.Ttl;
                    partlist.Add(tt);
                    lastAmount++;
                }
            }
            else if (lastAmount > newAmount)
            {
                // Trims from the end, keeping the first newAmount entries.
                partlist.RemoveRange(newAmount, lastAmount - newAmount);
                lastAmount = newAmount;
            }

            shader.Bind();
            // Texture unit 0 feeds the tex sampler and unit 1 feeds the gradient sampler.
            texture.Bind(0);
            shader.SetUniform("tex", 0);
            gradient.Bind(1);
            shader.SetUniform("gradient", 1);

            foreach (Part item in partlist)
            {
                // time runs from 1 at spawn down to 0 at death.
                shader.SetUniform("time", (float)(1.0 - item.Age));

                // Expired parts are reset in place rather than removed, which keeps the list at
                // Number entries.
                if (item.Death < DateTime.Now)
                    setParticle(item);

                GL.PushMatrix();
                // Visibility/100 replaces each part's alpha factor on every frame.
                item.Alpha = vis;
                item.Draw();
                GL.PopMatrix();
            }
            Shader.UnBind();
            GL.PopMatrix();
            return 0;
        }
    }
}
