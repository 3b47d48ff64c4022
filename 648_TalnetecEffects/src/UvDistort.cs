/*
 * Draws a full-screen quad that samples one texture at coordinates shifted by the red and green
 * channels of a second texture. Initialize must run before Draw, because Draw binds the shader it
 * compiles.
 */
using OpenTK;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class UvDistort : Effect
	{
		/// <summary>
		/// Offsets are added unscaled, so a red value of 0.1 moves the sample a tenth of the
		/// texture width.
		/// </summary>
		static string fragmentShaderProg = @"
			uniform sampler2D Texture0;
			uniform sampler2D Texture1;
			void main(void)	{
				vec2 tc = gl_TexCoord[0].xy;
				vec2 offs = texture2D(Texture1, tc).rg;
				tc += offs;
				gl_FragColor = texture2D(Texture0, tc);
			}
		";
		/// <summary>
		/// sign() snaps each vertex to ±1, and (p+1)/2 maps that to texture space, so x=-1 samples
		/// at 0 and x=1 at 1.
		/// </summary>
		static string vertexShaderProg = @"
			void main(void) {
				gl_Position = vec4( gl_Vertex.xy, 0.0, 1.0 );
				gl_Position = sign( gl_Position );

				vec4 tc;
				tc.zw = vec2(0,0);
				tc.xy = (vec2( gl_Position.x, gl_Position.y ) + vec2( 1.0 ) ) / vec2( 2.0 );
				gl_TexCoord[0].xy = tc.xy;
			}
			";

        [Parameter]
        public Texture texture;
        [Parameter]
        public Texture redgreen;

        [Parameter]
        public float timer;

        Shader shader;

        public override void Initialize()
        {
        	shader = ShaderManager.LoadShaderByString ("UvDistort", vertexShaderProg, fragmentShaderProg);
        }

        public override object Draw()
        {
            shader.Bind();
            // Each sampler uniform holds the unit number passed to the matching Bind call.
            shader.SetUniform("Texture0", 0);
            texture.Bind(0);
            shader.SetUniform("Texture1", 1);
            redgreen.Bind(1);
            OpenTK.Graphics.GL.Begin(OpenTK.Graphics.BeginMode.Quads);
			OpenTK.Graphics.GL.Vertex2(-1, -1);
			OpenTK.Graphics.GL.Vertex2(1, -1);
			OpenTK.Graphics.GL.Vertex2(1, 1);
			OpenTK.Graphics.GL.Vertex2(-1, 1);
			OpenTK.Graphics.GL.End();
			Shader.UnBind();

            return 0;
        }
    }
}
