/*
 * Draws a full-screen quad through a shader that swirls a texture around a center point. Draw
 * hands the timer to every expression parameter, evaluates each one and uploads the results as
 * uniforms before drawing. Initialize must run before Draw, because Draw uses the shader it loads.
 */
using Talnetec.Core;
using OpenTK.Graphics;

namespace Talnetec.Effects
{
	public class Twirl : Effect
	{
		#region Shaders
		#region fragment
		/// <summary>
		/// The rotation is angle divided by the distance to the center, so pixels near the center
		/// turn more: at distance 0.5 with angle 6 they turn 12 radians. Zoom scales the rotated
		/// offset.
		/// </summary>
		static string fragmentShaderProg =
			@"
uniform sampler2D Texture0;
uniform float posx;
uniform float posy;
uniform float zoom;
uniform float angle;
uniform float centerx;
uniform float centery;

void main(void)
{
   vec2 pos = vec2(posx, posy);
   vec2 center = vec2(centerx, centery);
   float u = pos.x+gl_TexCoord[0].x;
   float v = pos.y+gl_TexCoord[0].y;
   
   float dist = 1.0/length(center-vec2(u,v));
   float s = sin(dist*angle)*zoom;
   float c = cos(dist*angle)*zoom;
   vec2 tc = vec2(center.x + (u - center.x) * c + (v - center.y) * s,
                  center.y + (v - center.y) * c - (u - center.x) * s);
   
   gl_FragColor = texture2D(Texture0, tc);
}
	";
		#endregion

		#region vertex
		/// <summary>
		/// The sign call snaps each vertex to ±1, and the texture coordinate maps it to 0..1:
		/// (-1+1)/2 = 0.
		/// </summary>
		static string vertexShaderProg =
			@"
			void main(void) {
				gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
				gl_Position = sign( gl_Position );

				vec4 tc;
				tc.zw = vec2(0,0);
				tc.xy = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
				gl_TexCoord[0].xy = tc.xy;
			}
			";
		#endregion
		#endregion


		[Parameter]
		public Texture texture;
		[Parameter]
		public Parser angle = new Parser("6");
		[Parameter]
		public Parser centerx = new Parser("0.5");
		[Parameter]
		public Parser centery = new Parser("0.5");
		[Parameter]
		public Parser posx = new Parser("0");
		[Parameter]
		public Parser posy = new Parser("0");
		[Parameter]
		public Parser zoom = new Parser("1.0");
		[Parameter]
		public float timer;

		Shader shader;

		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("Twirl", vertexShaderProg, fragmentShaderProg);
		}

		public override object Draw()
		{
			// The timer is set on every parser before any Calculate call below.
			posx.SetVar(0, timer);
			posy.SetVar(0, timer);
			centerx.SetVar(0, timer);
			centery.SetVar(0, timer);
			zoom.SetVar(0, timer);
			angle.SetVar(0, timer);


			shader.Bind();
			shader.SetUniform("angle", angle.Calculate());
			shader.SetUniform("centerx", centerx.Calculate());
			shader.SetUniform("centery", centery.Calculate());
			shader.SetUniform("posx", posx.Calculate());
			shader.SetUniform("posy", posy.Calculate());
			shader.SetUniform("zoom", zoom.Calculate());

			
			// Sampler unit 0 must match the unit passed to texture.Bind.
			shader.SetUniform("Texture0", 0);
			texture.Bind(0);
			
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(-1, -1);
			GL.Vertex2(1, -1);
			GL.Vertex2(1, 1);
			GL.Vertex2(-1, 1);
			GL.End();

			Shader.UnBind();
		
			return 0;
		}
	}
}
