/*
 * Renders a full-screen quad through a shader that, per pixel, samples the direction texture at
 * Steps points on a circle of radius Radius, keeps the longest sample, and reads the main texture
 * shifted by its xy. Radius is an expression re-evaluated on each draw with timer as variable 0,
 * and type picks the blend mode. Initialize must run before Draw.
 */
using Talnetec.Core;
using OpenTK.Graphics;

namespace Talnetec.Effects
{
	public class WaterPixelshaded:Effect
	{
		Shader shader;

		/// <summary>
		/// With steps 16 the samples lie 22.5 degrees apart; if every sample has zero length,
		/// maxDir stays zero and the pixel reads textureMap unshifted.
		/// </summary>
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
      float twoPi = 6.28318531;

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
		/// sign snaps each corner to plus or minus one, so texCoord maps (-1,-1) to (0,0) and (1,1)
		/// to (1,1).
		/// </summary>
		string vertexShaderString = @"varying vec2  texCoord;

			void main(void)
			{
			   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
			   gl_Position = sign( gl_Position );
				
			   texCoord = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
			}";

		[Parameter]
		public Parser Radius=new Parser("0.4");

		[Parameter]
		public float timer;

		[Parameter]
		public Texture texture;

		[Parameter]
		public Texture direction;

		[Parameter]
		public float Steps = 16;

		[Parameter(Strings=new []{"blend","add","mul"})]
		public string type = "blend";


		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("WaterPixelshaded", vertexShaderString, fragmentShaderString);
		}

		public override object Draw()
		{

			Radius.SetVar(0, timer);

			//Setup blending
			GL.Enable(EnableCap.Blend);
			Texture.BlendMode(type);

			//Bind the shader
			shader.Bind();
			//Upload the radius
			shader.SetUniform("radius", (float)Radius.Calculate());

			shader.SetUniform("steps", Steps);
			//Setup the first texture
			texture.Bind(0);
			shader.SetUniform("textureMap", 0);

			//Setup the second texture
			direction.Bind(1);
			shader.SetUniform("directionMap", 1);

			//Render the first texture on a suqare
			GL.PushMatrix();
			GL.Enable(EnableCap.Texture2D);
			texture.Bind(0);
			GL.Begin(BeginMode.Quads);
				// The vertex shader ignores the matrix stack, so these corners span the whole
				// viewport.
				GL.Vertex2(-1, -1);
				GL.Vertex2(1, -1);
				GL.Vertex2(1, 1);
				GL.Vertex2(-1, 1);
			GL.End();
			GL.PopMatrix();
			Shader.UnBind();
			return 0;
		}
	}
}
