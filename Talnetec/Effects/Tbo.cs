/*
 * Particle effect that draws up to 5000 textured quads in a single instanced draw call. Particles
 * are moved on the CPU. Each frame their positions are copied into a buffer that is viewed as a
 * texture buffer, and the vertex shader reads it with gl_InstanceID to offset one shared quad per
 * instance. Initialize must run before Draw: it creates all particles, the quad vertex array, the
 * texture buffer and the shader, and it builds the perspective projection. Only the first Amount
 * particles are moved and drawn.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using OpenTK;
using OpenTK.Graphics.OpenGL;

using Talnetec.Core;
using Configuration = Talnetec.Core.Configuration;

namespace Talnetec.Effects
{
	public class Tbo : Effect
	{
		/// <summary>
		/// A particle moves in a straight line in the XY plane and respawns once its age passes its
		/// lifetime, Tod.
		/// </summary>
		class Particle
		{
			public Vector3 Pos;
			public Vector3 Dir;
			public float Age;
			public float Tod;
			
			public void Update(float elapsed)
			{
				// A negative step means Timer has gone backwards since the last Draw, so the
				// particle respawns instead of running in reverse.
				if(elapsed<0f)
				{
				    Respawn();
				}
				else
				{
				    Pos+=Dir*elapsed;
				    Age+=elapsed;
				    if(Age>Tod)
				    {
					Respawn();
				    }
				}
			}
			
			public void Respawn()
			{
				// Lifetime falls in [0, 8), the direction is a random unit vector in XY, and the
				// start point lies on that direction at a random fraction of Tod. Because speed is
				// one unit per unit of elapsed, a particle ends within 2 * Tod of the origin,
				// which is under 16.
				Tod=8.0f*(float)random.NextDouble();
				Age=0;
				
				Dir=new Vector3((float)(random.NextDouble()-0.5f),(float)(random.NextDouble()-0.5f),0);
				Dir.Normalize();
				
				Pos=Dir*Tod*(float)random.NextDouble();
			}
		};

		const int MAX_PARTICLES = 5000;
		/// <summary>
		/// A single generator is shared by all particles.
		/// </summary>
		static Random random = new Random();
		
		/// <summary>
		/// bufferName holds the particle positions, textureName views them as a texture buffer,
		/// cubeBufferName holds the quad, and vertexArrayName records its attribute setup.
		/// </summary>
		uint bufferName;
		uint textureName;
		uint cubeBufferName;
		uint vertexArrayName;
		Matrix4 projmat;
		/// <summary>
		/// Timer value at the previous Draw, used to work out the step length.
		/// </summary>
		float lastUpdate = 0;
		Shader shader;

		#region parameters
		private Color color = Color.White;
		public Texture m_texture;
		private int amount = 10;
		
		// quad
		Vector2[] verts = new Vector2[]
		{
		    new Vector2(-1,-1), new Vector2( 1,-1), new Vector2( 1, 1),
		    new Vector2( 1, 1), new Vector2(-1, 1), new Vector2(-1,-1)
		};

		/// <summary>
		/// One vec4 per particle with w = 1. The vertex shader adds the quad corner with w = 0, so
		/// the sum keeps w at 1.
		/// </summary>
		Vector4[] positions = new Vector4[MAX_PARTICLES];
		
		Particle[] particles = new Particle[MAX_PARTICLES];
		#endregion parameters

		[Category("Particle")]
		[Description("Textuur")]
		[Parameter]
		public Texture Texture
		{
			get
			{
				return m_texture;
			}
			set
			{
				m_texture = value;
			}
		}

		[Category("Particle")]
		[Parameter]
		[Description("Colour")]
		public Color Colour
		{
			get {
				return color;
			}
			set {
				color = value;
			}
		}

		[Parameter]
		[Description("Amount")]
		[Category("Particle")]
		public int Amount
		{
			get {
				return amount;
			}
			set {
				// Clamped to the range 1 to MAX_PARTICLES; for example, 10000 becomes 5000 and 0
				// becomes 1. This keeps Draw's loop and instance count within the arrays.
				amount = Math.Max(1, Math.Min(value, MAX_PARTICLES));
			}
		}

		void initParticles()
		{
			// All 5000 particles are created even when Amount is smaller, so raising Amount later
			// finds them ready.
			for (int i = 0; i < MAX_PARTICLES; i++)
			{
				particles[i] = new Tbo.Particle ();
				particles[i].Respawn();
				positions [i] = new Vector4 (particles[i].Pos, 1);
			}

		}
		    
		void initTextureBuffer()
		{
			GL.GenBuffers(1, out bufferName);
			GL.BindBuffer(BufferTarget.TextureBuffer,bufferName);
			// Size is 5000 × 16 bytes = 80000 bytes. StreamDraw fits because the whole array is
			// rewritten every frame.
			GL.BufferData<Vector4>(BufferTarget.TextureBuffer,new IntPtr(positions.Length*System.Runtime.InteropServices.Marshal.SizeOf(typeof(Vector4))),positions,BufferUsageHint.StreamDraw);
			GL.BindBuffer(BufferTarget.TextureBuffer,0);
			
			GL.GenTextures(1, out textureName);
			GL.BindTexture(TextureTarget.TextureBuffer,textureName);
			// Rgba32f matches the four-float layout of Vector4, so each texel that texelFetch
			// reads holds one particle's xyzw.
			GL.TexBuffer(TextureBufferTarget.TextureBuffer,SizedInternalFormat.Rgba32f,bufferName);
			GL.BindTexture(TextureTarget.TextureBuffer,0);
		}
		    
		void initArrayBuffer()
		{
			GL.GenBuffers(1, out cubeBufferName);
			GL.BindBuffer(BufferTarget.ArrayBuffer,cubeBufferName);
			
			int stride=System.Runtime.InteropServices.Marshal.SizeOf(typeof(Vector2));
			// Six 8-byte vertices make two triangles covering the square from -1 to 1.
			GL.BufferData<Vector2>(BufferTarget.ArrayBuffer,new IntPtr(verts.Length*System.Runtime.InteropServices.Marshal.SizeOf(typeof(Vector2))),verts,BufferUsageHint.StaticDraw);
			    
			GL.BindBuffer(BufferTarget.ArrayBuffer,0);
			
			GL.GenVertexArrays(1, out vertexArrayName);
			GL.BindVertexArray(vertexArrayName);
			GL.BindBuffer(BufferTarget.ArrayBuffer,cubeBufferName);
			// Attribute 0 reads two tightly packed floats per vertex from the buffer bound just
			// before, and the vertex array stores this binding.
			GL.VertexAttribPointer(0,2,VertexAttribPointerType.Float,false,0,0);
			GL.BindBuffer(BufferTarget.ArrayBuffer,0);
			
			GL.EnableVertexAttribArray(0);
			GL.BindVertexArray(0);
			
		}


		static string fragShaderProg = @"#version 140
			//#extension GL_ARB_explicit_attrib_location : enable

			precision highp int;
			uniform samplerBuffer Positions;
			uniform sampler2D Texture;
			uniform vec4 ColorIn;
			flat in int Instance;
			in vec2 Texcoord;

			out vec4 Color;

			void main()
			{
					Color = texture(Texture, Texcoord) * ColorIn;
					//Color = vec4(Texcoord, 0, 1);
			}
			";
 
		/// <summary>
		/// The corner position (-1 to 1) is mapped to a texture coordinate (0 to 1), and the
		/// particle's position is added, giving a quad two units wide centred on each particle.
		/// </summary>
		static string vertexShaderProg = @"#version 140

			#extension GL_ARB_draw_instanced : require
			#extension GL_EXT_gpu_shader4 : require
			#extension GL_ARB_compatibility : enable

			precision highp int;
			uniform samplerBuffer Positions;

			flat out int Instance;
			in vec2 Position;
			out vec2 Texcoord;

			void main()
			{       
				Instance = gl_InstanceID;
				Texcoord = Position.xy * 0.5 + 0.5;
				gl_Position = gl_ModelViewProjectionMatrix * (vec4(Position, 0.0, 0.0) + texelFetch(Positions, gl_InstanceID));
			}
			";



		void initShaders()
		{
			shader = ShaderManager.LoadShaderByString("BlendShaderAdd", vertexShaderProg, fragShaderProg);
		}
		    
		public override void Initialize()
		{
			base.Initialize();
			initParticles();
			initArrayBuffer();
			initTextureBuffer();
			initShaders();

			// A 0.785 rad (about 45°) field of view with near 0.1 and far 100. Together with the
			// translate of -20 in Draw, particles at z = 0 sit 20 units in front of the camera.
			projmat=Matrix4.CreatePerspectiveFieldOfView(0.785f,Configuration.get().AspectRatio,0.1f,100);
		}

		public override object Draw()
		{
			setBlend ();
			// Time is scaled by 50: if Timer advances 0.02, elapsed is 1.0 and each particle moves
			// one unit along Dir.
			float elapsed=50*(Timer-lastUpdate);
			for(int i=0;i<amount;i++)
			{
				particles[i].Update(elapsed);
				positions[i]=new Vector4(particles[i].Pos,1);
			}

		    lastUpdate=Timer;
		    
		    GL.BindBuffer(BufferTarget.TextureBuffer,bufferName);
		    // The whole array is uploaded, including entries past amount that are not drawn.
		    GL.BufferSubData(BufferTarget.TextureBuffer,new IntPtr(0),new IntPtr(positions.Length*System.Runtime.InteropServices.Marshal.SizeOf(default(Vector4))),positions);
		    GL.BindBuffer(BufferTarget.TextureBuffer,0);
		    
		    GL.MatrixMode(MatrixMode.Projection);
		    GL.PushMatrix();
		    GL.LoadMatrix(ref projmat);
		    
		    GL.MatrixMode(MatrixMode.Modelview);
		    GL.PushMatrix();
		    GL.LoadIdentity();
		    
		    GL.Translate(0,0,-20);
		    
		    shader.Bind();
		    
		    // tbo
		    shader.SetUniform("Positions",0);
		    
		    // particle texture
		    shader.SetUniform("Texture",1);
		    
		    shader.SetUniform("ColorIn", color);

		    if (m_texture != null) {
				m_texture.Bind(1);
		    }
		    
		    // Unit 0 is made active again before the buffer texture is bound, so it lands on the
		    // unit that the Positions uniform names. Unit 1 holds the particle image, which keeps
		    // whatever was bound before if m_texture is null.
		    GL.ActiveTexture(TextureUnit.Texture0);
		    GL.BindTexture(TextureTarget.TextureBuffer,textureName);
		    
		    // With depth testing off, every overlapping particle is drawn in instance order; the
		    // test is not turned back on here.
		    GL.Disable(EnableCap.DepthTest);
		    GL.BindVertexArray(vertexArrayName);
		    // Draws the six quad vertices once for each of the amount instances.
		    GL.DrawArraysInstanced(BeginMode.Triangles,0,verts.Length,amount);
		    GL.BindVertexArray(0);
		    GL.BindTexture(TextureTarget.TextureBuffer,0);
		    

			Shader.UnBind ();

		    GL.MatrixMode(MatrixMode.Projection);
		    GL.PopMatrix();
		    
		    GL.MatrixMode(MatrixMode.Modelview);
		    GL.PopMatrix();
			
			return null;
		}
	}
}
