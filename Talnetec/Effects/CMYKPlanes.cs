/*
 * Renders a full-screen pattern from three moving points whose positions come from time-driven
 * expressions. Initialize must run before Draw, because Draw binds the shader that Initialize
 * compiles. Each frame, Draw feeds the timer to the six expressions and passes the resulting
 * positions to the fragment shader as uniforms. It then draws one quad, so the shader runs once
 * for each pixel.
 */
using System.ComponentModel;

using OpenTK.Graphics.OpenGL;

using Talnetec.Core;

namespace Talnetec.Effects
{
	public class CMYKPlanes : Effect
	{
		public override void Initialize()
		{
			shader = ShaderManager.LoadShaderByString("CMYKPlanes", ShaderManager.VertexShaderScreenAlignedQuad, fragmentShaderString);
		}

		/// <summary>
		/// The three x/y parameter pairs give each point's position in the quad's 0 to 1 texture
		/// space, so a value outside that range places the point off screen.
		/// </summary>
		[DefaultValue(typeof(Parser), "c(t)*2-1")]
		[Parameter]
		public Parser bal1x { get; set; } = new Parser("c(t)*2-1");

		[Parameter]
		[DefaultValue(typeof(Parser), "s(t*1.2)-1")]
		public Parser bal1y { get; set; } = new Parser("s(t*1.2)-1");

		[DefaultValue(typeof(Parser), "s(t*2.2)*2-1")]
		[Parameter]
		public Parser bal2x { get; set; } = new Parser("s(t*2.2)*2-1");

		[Parameter]
		[DefaultValue(typeof(Parser), "c(t*3.2)-1")]
		public Parser bal2y { get; set; } = new Parser("c(t*3.2)-1");

		[DefaultValue(typeof(Parser), "s(t*4)*2-1")]
		[Parameter]
		public Parser bal3x { get; set; } = new Parser("s(t*4)*2-1");

		[DefaultValue(typeof(Parser), "s(t*2)-1")]
		[Parameter]
		public Parser bal3y { get; set; } = new Parser("s(t*2)-1");

		public override object Draw()
		{
			// Variable 0 of every expression is set to the timer before Get evaluates it below.
			bal1x.SetVar(0, Timer);
			bal1y.SetVar(0, Timer);
			bal2x.SetVar(0, Timer);
			bal2y.SetVar(0, Timer);
			bal3x.SetVar(0, Timer);
			bal3y.SetVar(0, Timer);

			setBlend();
			shader.Bind();

			// The shader reads only xy; the zero z and w pad the array to fill the vec4 uniform.
			shader.SetUniform("bal1", new float[] { bal1x.Get(Timer), bal1y.Get(Timer), 0, 0 });
			shader.SetUniform("bal2", new float[] { bal2x.Get(Timer), bal2y.Get(Timer), 0, 0 });
			shader.SetUniform("bal3", new float[] { bal3x.Get(Timer), bal3y.Get(Timer), 0, 0 });

			// Draw fullscreen quad
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();
			// Texture coordinates of 0 to 1 spread over the clip-space quad give the shader each
			// fragment's normalized position.
			GL.Begin(BeginMode.Quads);
			GL.TexCoord2(0.0, 0.0); GL.Vertex2(-1.0, -1.0);
			GL.TexCoord2(1.0, 0.0); GL.Vertex2(1.0, -1.0);
			GL.TexCoord2(1.0, 1.0); GL.Vertex2(1.0, 1.0);
			GL.TexCoord2(0.0, 1.0); GL.Vertex2(-1.0, 1.0);
			GL.End();
			GL.PopMatrix();

			Shader.UnBind();

			return 0;
		}

		Shader shader;

		/// <summary>
		/// The shader tests the points in order. A later point wins when its distance is below the
		/// square root of the previous winner's distance, and the color grows with that root, so
		/// each point is black at its center. For example, a distance of 0.25 to bal1 gives 0.5 and
		/// the color (0,0.5,0.5); a distance of 0.4 to bal2 is under 0.5, so bal2 wins with
		/// (0.63,0,0.63).
		/// </summary>
		string fragmentShaderString = @"
uniform vec4 bal1;
uniform vec4 bal2;
uniform vec4 bal3;

void main(void)
{
	vec2 pos = gl_TexCoord[0].xy;
   vec3 color = vec3(0.0, 0.0, 1.0);
   float maxDist = 1000.0;
   if (length(bal1.xy-pos) < maxDist) {
      maxDist = sqrt(length(bal1.xy-pos));
      color = vec3(0.0, maxDist, maxDist);
   }
   if (length(bal2.xy-pos) < maxDist) {
      maxDist = sqrt(length(bal2.xy-pos));
      color = vec3(maxDist, 0.0, maxDist);
   }
   if (length(bal3.xy-pos) < maxDist) {
      maxDist = sqrt(length(bal3.xy-pos));
      color = vec3(maxDist, maxDist, 0.0);
   }
    gl_FragColor = vec4(color,1.0);
}


";
	}
}
