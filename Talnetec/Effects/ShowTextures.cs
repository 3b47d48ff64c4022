/*
 * When show is true and TextureManager has a selected texture, draws that texture twice: its
 * colours in a half-size quad on the upper half of the view, and below it the same texture with
 * its alpha channel shown as grey. The pushed matrix starts from identity, and it is popped at the
 * end whether or not anything was drawn.
 */
using OpenTK.Graphics.OpenGL;
using OpenTK;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class ShowTextures : Effect
	{
		private bool show = false;
		
		string vert = @"
			void main () {
				gl_Position = ftransform();
				gl_TexCoord[0] = gl_TextureMatrix[0] * gl_MultiTexCoord0;
			}
		";

		/// <summary>
		/// The sampled alpha is copied into all four channels, so alpha 1 shows as white and alpha
		/// 0 as black.
		/// </summary>
		string frag = @"
			uniform sampler2D tex;

			void main () {
				gl_FragColor = vec4(texture2D(tex, gl_TexCoord[0].xy).a);
			}
		";

		private Shader shader;
		
		public ShowTextures()
		{
			shader = ShaderManager.LoadShaderByString("ShowTextureAlpha", vert, frag);
		}
			
		public override object Draw()
		{
			
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Color4(1, 1, 1, 1f);
			setBlend();
			if(show && TextureManager.SelectedTexture != null) {
				// render the current texture to screen
				TextureManager.SelectedTexture.Bind();
				// After scaling by 0.5, moving up 1 in the scaled space places the ±1 quad at x
				// -0.5 to 0.5 and y 0 to 1.
				GL.Scale(0.5f, 0.5f, 0.5f);
				GL.Translate(0, 1, 0);
				GL.Enable(EnableCap.Texture2D);
				GL.Begin(BeginMode.Quads);
				GL.TexCoord2(0,0); GL.Vertex2(-1, -1);
				GL.TexCoord2(1,0); GL.Vertex2( 1, -1);
				GL.TexCoord2(1,1); GL.Vertex2( 1,  1);
				GL.TexCoord2(0,1); GL.Vertex2(-1,  1);
				GL.End();
				
				// render the same texture to screen, but in alpha only mode
				shader.Bind();
				shader.SetUniform("tex", 0);

				// A move of -2 in the same scaled space puts the second quad at y -1 to 0,
				// directly below the first.
				GL.Translate(0, -2, 0);
				GL.Begin(BeginMode.Quads);
				GL.TexCoord2(0,0); GL.Vertex2(-1, -1);
				GL.TexCoord2(1,0); GL.Vertex2( 1, -1);
				GL.TexCoord2(1,1); GL.Vertex2( 1,  1);
				GL.TexCoord2(0,1); GL.Vertex2(-1,  1);
				GL.End();
				Shader.UnBind();
			}
			GL.PopMatrix();
			
			return 0;
		}
	}
}
