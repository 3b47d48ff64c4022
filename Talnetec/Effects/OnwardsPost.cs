/*
 * Post-processes a texture with a per-row horizontal channel shift and a darkening toward the
 * edges. Initialize compiles the custom vertex and fragment shaders. Draw evaluates the parameter
 * expressions with the timer and uploads them as uniforms. It then binds the texture to unit 0 and
 * draws a clip-space quad.
 */
using System.ComponentModel;

using OpenTK.Graphics.OpenGL;

using Talnetec.Core;

namespace Talnetec.Effects
{
	public class OnwardsPost: Effect
	{
		private Shader shader;
		/// <summary>
		/// Each row reads one column of the texture at x equal to veel times 0.9, 1.0 and 1.1. That
		/// channel value times amplitude shifts the row's red, green or blue sample sideways. The
		/// result is then scaled by 1 - length(p*p)*speed, where p is the offset from the center.
		/// At a corner p*p is (0.25,0.25) with a length of about 0.354, so the default speed of 4
		/// gives about -0.41; corners go black while the center keeps full brightness.
		/// </summary>
		string fragmentShaderString = @"uniform sampler2D texture;
uniform float time;
uniform float veel;
uniform float amplitude;
uniform float speed;
uniform float zoom;

varying vec2 t;

void main(void)
{
 float hr = texture2D( texture, vec2(veel*.9, t.y) ).r;
 float hg = texture2D( texture, vec2(veel*1.0, t.y) ).g;
 float hb = texture2D( texture, vec2(veel*1.1, t.y) ).b;
 vec4 color;
 color.r = texture2D( texture, vec2(t.x+hr*amplitude, t.y) ).r;
 color.g = texture2D( texture, vec2(t.x+hg*amplitude, t.y) ).g;
 color.b = texture2D( texture, vec2(t.x+hb*amplitude, t.y) ).b;
 vec2 p = vec2(t.x-0.5, t.y-0.5);  
 gl_FragColor = color*vec4(1.0-length(p*p)*speed);
 gl_FragColor.a = 1.0;
}
";
		/// <summary>
		/// sign() snaps each vertex to ±1 and t maps that range to 0 to 1, so the quad needs no
		/// texture coordinates.
		/// </summary>
		string vertexShaderString = @"varying vec2  t;

			void main(void)
			{
			   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
			   gl_Position = sign( gl_Position );
				
			   t = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
			}";

		public OnwardsPost()
		{
			console.TraceInformation("OnwardsPost constructor called");
		}

		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("OnwardsPost", vertexShaderString, fragmentShaderString);
		}
		[Parameter]
		public Texture Texture
		{
			get { return texture;}
			set { texture = value; }
		}
		private Texture texture;
		[Parameter]
		[DefaultValue(typeof(Parser), "0.4")]
		public Parser Veel { get; set; } = new Parser("0.4");
		[Parameter]
		[DefaultValue(typeof(Parser), "13.05")]
		public Parser Amplitude { get; set; } = new Parser("13.05");
		[Parameter]
		[DefaultValue(typeof(Parser), "4.0")]
		public Parser Speed { get; set; } = new Parser("4.0");
		[Parameter]
		[DefaultValue(typeof(Parser), "0.518")]
		public Parser Zoom { get; set; }  = new Parser("0.518");


		public override object Draw()
		{
			Veel.SetVar(0, Timer);
			Amplitude.SetVar(0, Timer);
			Speed.SetVar(0, Timer);
			Zoom.SetVar(0, Timer);
			setBlend();
			shader.Bind();
			shader.SetUniform("time",(float)Timer);
			shader.SetUniform("veel", (float)Veel.Get(Timer));
			shader.SetUniform("amplitude", (float)Amplitude.Get(Timer));
			shader.SetUniform("speed", (float)Speed.Get(Timer));
			shader.SetUniform("zoom", (float)Zoom.Get(Timer));
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Enable(EnableCap.Texture2D);
			// Points the sampler at unit 0, where the next line binds the texture.
			shader.SetUniform("texture", 0);
			texture.Bind(0);
			GL.Enable(EnableCap.Texture2D);
			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();
			GL.Begin(BeginMode.Quads);
			GL.Vertex2(-1,-1);
			GL.Vertex2(1,-1);
			GL.Vertex2(1,1);
			GL.Vertex2(-1,1);
			GL.End();
			GL.PopMatrix();
			Shader.UnBind();
			return 0;
		}
	}
}
