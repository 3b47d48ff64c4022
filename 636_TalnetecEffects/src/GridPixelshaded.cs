/*
 * Draws a texture across the whole screen through a GLSL shader that zooms it about its centre and
 * shifts its coordinates with a sine and cosine wave driven by time. Initialize must run before
 * Draw, because Draw uses the shader it compiles. Each Draw feeds the timer into the expression
 * parameters, passes their results to the shader, and renders one quad.
 */
using System;
using OpenTK.Graphics;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class GridPixelshaded : Effect
	{
		/// <summary>
		/// Example with zoom 0.518 at t.x = 1: 0.5 + 0.518 * 0.5 = 0.759, before the wave offset of
		/// up to amplitude is added.
		/// </summary>
		string fragmentShaderString = "uniform sampler2D texture;\r\nuniform float time;\r\nuniform float veel;\r\nuniform float amplitude;\r\nuniform float speed;\r\nuniform float zoom;\r\n\r\nvarying vec2 t;\r\n\r\nvoid main(void)\r\n{\r\n   vec2 tc;\r\n   tc.x = (.5 + zoom * (t.x-.5)) + sin(cos(t.y*veel)+time*speed)*amplitude;\r\n   tc.y = (.5 + zoom * (t.y-.5)) + cos(sin(t.x*veel)+time*speed)*amplitude;\r\n   gl_FragColor = texture2D( texture, tc );\r\n}";
		/// <summary>
		/// Uses sign() to snap each vertex to -1 or 1, then maps it to a 0..1 coordinate t,
		/// ignoring any matrices.
		/// </summary>
		string vertexShaderString = "varying vec2  t;\r\n\r\n\t\t\tvoid main(void)\r\n\t\t\t{\r\n\t\t\t   gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );\r\n\t\t\t   gl_Position = sign( gl_Position );\r\n\t\t\t\t\r\n\t\t\t   t = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );\r\n\t\t\t}";

		Shader shader;

		[Parameter]
		public Parser veel = new Parser ("0.4");
		[Parameter]
		public Parser amplitude = new Parser ("13.05");
		[Parameter]
		public Parser speed = new Parser ("4.0");
		[Parameter]
		public Parser zoom = new Parser ("0.518");
		[Parameter]
		public float timer;
		[Parameter(Strings = new string[] { "blend", "add", "mul" })]
		public string type = "blend";

		[Parameter]
		public Texture texture;

		public GridPixelshaded ()
		{
			System.Console.WriteLine ("GridPixelshaded constructor called");
		}
		~GridPixelshaded ()
		{
			System.Console.WriteLine ("deinit called");
		}
		public override void Initialize ()
		{
			shader = ShaderManager.LoadShaderByString ("GridPixelshaded", vertexShaderString, fragmentShaderString);
		}
		public override object Draw ()
		{
			// Each parser gets timer as variable 0 before it is calculated.
			veel.SetVar (0, timer);
			amplitude.SetVar (0, timer);
			speed.SetVar (0, timer);
			zoom.SetVar (0, timer);
			GL.Enable (EnableCap.Blend);
			Texture.BlendMode (type);

			shader.Bind ();
			shader.SetUniform ("time", (float)timer);
			shader.SetUniform ("veel", (float)veel.Calculate ());
			shader.SetUniform ("amplitude", (float)amplitude.Calculate ());
			shader.SetUniform ("speed", (float)speed.Calculate ());
			shader.SetUniform ("zoom", (float)zoom.Calculate ());

			GL.PushMatrix ();
			GL.LoadIdentity ();

			GL.Enable (EnableCap.Texture2D);
			// Sampler 0 matches the texture unit bound on the next line.
			shader.SetUniform ("texture", 0);
			texture.Bind (0);

			GL.Enable (EnableCap.Texture2D);

			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();

			// draw a fullscreen quad
			GL.Begin(BeginMode.Quads);
			// These corners span clip space from -1 to 1, so the quad fills the screen.
			GL.Vertex2( -1, -1 );
			GL.Vertex2(  1, -1 );
			GL.Vertex2(  1,  1 );
			GL.Vertex2( -1,  1 );
			GL.End();

			GL.PopMatrix ();
			Shader.UnBind ();

			return 0;
		}
	}
}
