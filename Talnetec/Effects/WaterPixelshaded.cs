/*
 * Draws a full-screen quad with a water-like distortion. For each pixel the fragment shader
 * samples the direction map at steps points evenly spaced on a circle of the given radius. It
 * keeps the sample with the longest xyz vector and offsets the main texture lookup by that
 * vector's xy. With the default 16 steps the samples lie 22.5 degrees apart at radius 0.4 in
 * texture coordinates. Initialize must be called before Draw, because it creates the shader.
 */
using System.ComponentModel;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class WaterPixelshaded : Effect
	{
		#region Shader data
		string fragmentShaderString = @"
uniform sampler2D textureMap;
uniform sampler2D directionMap;

varying vec2 texCoord;

uniform float radius;
uniform float steps;

void main(void)
{
      vec3 dir = vec3(0.0);
      vec3 c1;
      vec3 maxDir = vec3(0.0);
      float twoPi = 6.2831853;

      for (float x = 0.0; x < steps; x++) {
          c1 = texture2D( directionMap, 
             texCoord.xy + radius * vec2(cos(x*twoPi/steps),sin(x*twoPi/steps))).xyz;
         if (length(c1) > length(maxDir)) {
            maxDir = c1;
         }
          
      }
    gl_FragColor = texture2D( textureMap, texCoord + maxDir.xy);
}
";
		
		/// <summary>
		/// sign() snaps the vertices to the -1..1 corners, and those corners map to texture
		/// coordinates 0..1.
		/// </summary>
		string vertexShaderString = @"varying vec2  texCoord;

			void main(void)
			{
			   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
			   gl_Position = sign( gl_Position );
					
			   texCoord = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
			}";
		
		private Shader shader;
		
		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("WaterPixelshaded", vertexShaderString, fragmentShaderString);
		}
		#endregion
		
		#region Parameters
		private Texture m_texture = null;
		
		[Parameter]
		public Texture texture
		{
			get { return m_texture; }
			set { m_texture = value; }
		}

		private Texture m_direction = null;
		
		[Parameter]
		public Texture direction
		{
			get { return m_direction; }
			set	{ m_direction = value; }
		}
		
		private Parser m_radius = new Parser("0.4");
		
		[Parameter, DefaultValue(typeof(Parser), "0.4")]
		public Parser Radius
		{
			get{ return m_radius; }
			set { m_radius = value; }
		}
		
		/// <summary>
		/// Sent to the shader as a float loop bound. The number of circle samples per pixel grows
		/// linearly with it.
		/// </summary>
		private float m_steps = 16;
		
		[Parameter, DefaultValue(16f)]
		public float Steps
		{
			get { return m_steps; }
			set { m_steps = value; }
		}
		#endregion
		
		public WaterPixelshaded() { }
		
		#region Draw
		public override object Draw()
		{
			// Sets variable 0 of the radius expression to the timer before it is evaluated below.
			Radius.SetVar(0, Timer);
			//Blend
			setBlend();
			
			// SET SHADER PARAMS
			shader.Bind();
			shader.SetUniform("radius", (float)m_radius.Get(Timer));
			shader.SetUniform("steps", m_steps);
			// Binds the image texture to unit 0 and the direction map to unit 1, matching the
			// sampler uniforms set next to each.
			m_texture.Bind(0);
			shader.SetUniform("textureMap", 0);
			m_direction.Bind(1);
			shader.SetUniform("directionMap", 1);

			//Render
			GL.PushMatrix();
			GL.Enable(EnableCap.Texture2D);
			m_texture.Bind(0);

			// The quad covers clip space from -1 to 1, so it fills the viewport.
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(-1, -1);
			GL.Vertex2(1, -1);
			GL.Vertex2(1, 1);
			GL.Vertex2(-1, 1);
			GL.End();
			GL.PopMatrix();

			Shader.UnBind();
	
			return 0;
		}
		#endregion
	}
}
