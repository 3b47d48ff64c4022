using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;
using OpenTK;

namespace Talnetec.Effects
{
    /// <summary>
    /// Creates a cloud of screen aligned quads with an optional color from a gradient. Shader support is recommended or cpu usage will get high.
    /// </summary>
    public class Particle : Effect
    {
        private static String fragmentShader = @"
			uniform sampler2D tex; 
			uniform sampler2D gradient;
			uniform float time; // 0 .. 0.99
			uniform float visibility;

			void main(void)
			{
				vec4 color = texture2D( gradient, vec2(max(0.99-time,0.0), 0.0));
				gl_FragColor = texture2D( tex, gl_TexCoord[0].xy ) * color * vec4(1.0, 1.0, 1.0, visibility);
			}
		";

        private static String vertexShader = @"
			void main(void)
			{
				gl_TexCoord[0].xy = gl_MultiTexCoord0.xy;
				gl_Position = ftransform();
			}
		";
        private Shader shader;

        
        /// <summary>
        /// Default Constructor
        /// </summary>
        public Particle()
        {
            console.TraceInformation("Particle constructor called");
            shader = ShaderManager.LoadShaderByString("ParticleEffect", vertexShader, fragmentShader);
            addParts((int)number);
        }

        private void addParts(int amount)
        {   
            for (int i = 0; i < amount; i++)
            {
                Part p = new Part();
                initParticle(p);
                partlist.Add(p);
            }
        }

        /// <summary>
        /// Called on deletion of this object
        /// </summary>
        ~Particle()
        {
            console.TraceInformation("Particle deinit called");
        }

        /// <summary>
        /// Time a particle lives. This is a base value and will be modified.
        /// </summary>
        [DefaultValue(10f)]
        [Parameter]
        [Description("Millisec to live")]
        public float Life
        {
            get
            {
                return life;
            }
            set
            {
                life = value;
            }
        }

        /// <summary>
        /// How much the live time of a particle can differ.
        /// </summary>
        [Parameter]
        [DefaultValue(0f)]
        public float LifeVar
        {
            get
            {
                return lifeVar;
            }
            set
            {
                lifeVar = value;
            }
        }

        /// <summary>
        /// Number of particle
        /// </summary>
        [Parameter]
        [DefaultValue(7f)]
        [Description("Can not change yet")]
        public float Number
        {
            get
            {
                return number;
            }
            set
            {
                number = value;
            }
        }

        /// <summary>
        /// How chaotic (random) is the direction of a particle
        /// </summary>
        [Parameter]
        [DefaultValue(60f)]
        public float MotionRandomness
        {
            get
            {
                return motionRandomness;
            }
            set
            {
                motionRandomness = value;
            }
        }

        /// <summary>
        /// How much can the direction of a particle vary
        /// </summary>
        [DefaultValue(12f)]
        [Parameter]
        public float MotionRandomnessVar
        {
            get
            {
                return motionRandomnessVar;
            }
            set
            {
                motionRandomnessVar = value;
            }
        }

        /// <summary>
        /// The base size
        /// </summary>
        [DefaultValue(20f)]
        [Parameter]
        public float Size
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
            }
        }

        /// <summary>
        /// How much can the size differ
        /// </summary>
        [Parameter]
        [DefaultValue(15f)]
        public float SizeVar
        {
            get
            {
                return sizeVar;
            }
            set
            {
                sizeVar = value;
            }
        }

        /// <summary>
        /// Base rotation of a particle in degree / sec.
        /// </summary>
        [DefaultValue(-300f)]
        [Parameter]
        public float Spin
        {
            get
            {
                return spin;
            }
            set
            {
                spin = value;
            }
        }

        /// <summary>
        /// How much does rotation vary.
        /// </summary>
        [Parameter]
        [DefaultValue(600f)]
        public float SpinVar
        {
            get
            {
                return spinVar;
            }
            set
            {
                spinVar = value;
            }
        }

        /// <summary>
        /// Defines base velocity of a particle. You should use negative weight if you use a velocity lower < 1000.
        /// </summary>
        [Parameter]
        [DefaultValue(1f)]
        public float Velocity
        {
            get
            {
                return velocity;
            }
            set
            {
                velocity = value;
            }
        }

        /// <summary>
        /// How much can the velocity vary
        /// </summary>
        [Parameter]
        [DefaultValue(0.1f)]
        public float VelocityVar
        {
            get
            {
                return velocityVar;
            }
            set
            {
                velocityVar = value;
            }
        }

        /// <summary>
        /// How much is the particle visible in percent
        /// </summary>
        [DefaultValue(100f)]
        [Parameter]
        public float Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                visibility = value;
            }
        }

        /// <summary>
        /// The base weight of a particle. If it has a velocity chance below 1 you must use negative weight.
        /// </summary>
        [Parameter]
        [DefaultValue(-30f)]
        public float Weight
        {
            get
            {
                return weight;
            }
            set
            {
                weight = value;
            }
        }

        /// <summary>
        /// How much does the weight vary
        /// </summary>
        [DefaultValue(15f)]
        [Parameter]
        public float WeightVar
        {
            get
            {
                return weightVar;
            }
            set
            {
                weightVar = value;
            }
        }

        /// <summary>
        /// The base bounce value of a particle.
        /// </summary>
        [DefaultValue(0f)]
        [Parameter]
        public float Bounce
        {
            get
            {
                return bounce;
            }
            set
            {
                bounce = value;
            }
        }

        /// <summary>
        /// How much can the bounce value vary
        /// </summary>
        [DefaultValue(0f)]
        [Parameter]
        public float BounceVar
        {
            get
            {
                return bounceVar;
            }
            set
            {
                bounceVar = value;
            }
        }

        /// <summary>
        /// A gradient texture
        /// </summary>
        [Parameter]
        public Texture gradient { get { return m_gradient; } set { m_gradient = value; } }
        private Texture m_gradient;

        /// <summary>
        /// Texture of the particle
        /// </summary>
        [Parameter]
        public Texture texture { get { return m_texture; } set { m_texture = value; } }
        private Texture m_texture;

        /// <summary>
        /// Parser for the x position of the particle generator origin.
        /// </summary>
        [DefaultValue(typeof(Parser), "s(t*0.1)")]
        [Parameter]
        public Parser x { get { return m_x; } set { m_x = value; } }
        private Parser m_x = new Parser("s(t*0.1)");

        /// <summary>
        /// Parser for the y position of the particle generator origin.
        /// </summary>
        [Parameter]
        [DefaultValue(typeof(Parser), "c(t*0.1)")]
        public Parser y { get { return m_y; } set { m_y = value; } }
        private Parser m_y = new Parser("c(t*0.1)");

        /// <summary>
        /// Parser for the z position of the particle generator origin.
        /// </summary>
        [DefaultValue(typeof(Parser), "0")]
        [Parameter]
        public Parser z { get { return m_z; } set { m_z = value; } }
        private Parser m_z = new Parser("0");

        /// <summary>
        /// Time a particle lives. This is a base value and will be modified.
        /// </summary>
        private float life = 10f;
        
        /// <summary>
        /// How much the live time of a particle can differ.
        /// </summary>
        private float lifeVar = 0f;

        /// <summary>
        /// Number of particle
        /// </summary>
        private float number = 7f;

        /// <summary>
        /// How chaotic (random) is the direction of a particle
        /// </summary>
        private float motionRandomness = 60f;

        /// <summary>
        /// How much can the direction of a particle vary
        /// </summary>
        private float motionRandomnessVar = 12f;

        /// <summary>
        /// The base size
        /// </summary>
        private float size = 20f;

        /// <summary>
        /// How much can the size differ
        /// </summary>
        private float sizeVar = 15f;

        /// <summary>
        /// Base rotation of a particle in degree / sec.
        /// </summary>
        private float spin = -300f;

        /// <summary>
        /// How much does rotation vary.
        /// </summary>
        private float spinVar = 600f;

        /// <summary>
        /// Defines base velocity of a particle. You should use negative weight if you use a velocity lower < 1000.
        /// </summary>
        private float velocity = 1f;

        /// <summary>
        /// How much can the velocity vary
        /// </summary>
        private float velocityVar = 0.1f;

        /// <summary>
        /// How much is the particle visible in percent
        /// </summary>
        private float visibility = 100f;

        /// <summary>
        /// The base weight of a particle. If it has a velocity chance below 1 you must use negative weight.
        /// </summary>
        private float weight = -30f;

        /// <summary>
        /// How much does the weight vary
        /// </summary>
        private float weightVar = 15f;

        /// <summary>
        /// The base bounce value of a particle.
        /// </summary>
        private float bounce = 0f;

        /// <summary>
        /// How much can the bounce value vary
        /// </summary>
        private float bounceVar = 0f;

        private class Part
        {
            public DateTime Death = DateTime.Now;
            public DateTime Born = DateTime.Now;
            public Vector3 Position;
            public Vector3 Direction;
            public float Size;
            public float Age // 0 .. 0.99
            {
                get
                {
                    float v = (float)((System.DateTime.Now - Born).TotalMilliseconds / (Death - Born).TotalMilliseconds);
                    if (v > 1f) v = 1f;
                    return v;
                }
            }

            public void Draw()
            {
                Vector3 pos = Position + Direction * Age;
                GL.Translate(pos);
                GL.Color4(1f, 1f, 1f, Age);
                GL.Scale(Size / 100, Size / 100, Size / 100);
                GL.Begin(BeginMode.Quads);
                GL.TexCoord2(0, 1); GL.Vertex2(-1, -1);
                GL.TexCoord2(1, 1); GL.Vertex2( 1, -1);
                GL.TexCoord2(1, 0); GL.Vertex2( 1,  1);
                GL.TexCoord2(0, 0); GL.Vertex2(-1,  1);
                GL.End();
            }
        }

        private Random rnd = new Random();
        private List<Part> partlist = new List<Part>();

        private float xP, yP, zP, lifeP;
        private Part initParticle(Part pp)
        {
            pp.Position = new Vector3(xP, yP, zP);

            float x = (float)rnd.NextDouble() - 0.5f;
            float y = (float)rnd.NextDouble() - 0.5f;
            float z = (float)rnd.NextDouble() - 0.5f;

            pp.Direction = new Vector3(x, y, z);
            pp.Direction.Normalize();
            float v = (float)(-0.5 + rnd.NextDouble()) * velocityVar + velocity;
            pp.Direction = Vector3.Multiply(pp.Direction, v);
            pp.Born = DateTime.Now;
            pp.Death = DateTime.Now + TimeSpan.FromMilliseconds(Math.Max(1, Life + (rnd.NextDouble() - 0.5) * lifeVar));
            pp.Size = size + (float)(rnd.NextDouble() - 0.5) * sizeVar;
            return pp;
        }

        /// <summary>
        /// Called once on creation
        /// </summary>
        public override void Initialize()
        {
            
        }

        /// <summary>
        /// Called every frame draw
        /// </summary>
        /// <returns>a 0 so chains do not get overloaded</returns>
        public override object Draw()
        {
            m_x.SetVar(0, Timer);
            m_y.SetVar(0, Timer);
            m_z.SetVar(0, Timer);
            
            GL.PushMatrix();
            GL.LoadIdentity();
            
            setBlend();            
            GL.Disable(EnableCap.DepthTest);

            float vis = visibility / 100;
            GL.Color4(1f, 1f, 1f, vis);

            xP = m_x.Get(Timer);
            yP = m_y.Get(Timer);
            zP = m_z.Get(Timer);
            lifeP = life;

            shader.Bind();
            m_texture.Bind(0);
            shader.SetUniform("tex", 0);
            m_gradient.Bind(1);
            shader.SetUniform("gradient", 1);
            shader.SetUniform("visibility", vis);
                       
            foreach (var p in partlist)
            {
                shader.SetUniform("time", (float)(1.0 - p.Age));
                if (System.DateTime.Now > p.Death)
                    initParticle(p);
                GL.PushMatrix();
                p.Draw();
                GL.PopMatrix();  
            }
            
            Shader.UnBind();
            GL.PopMatrix();
            return 0;
        }
    }
}
