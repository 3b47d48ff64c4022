/*
 * A single-texture material. The constructor builds a GLSL program that samples Map1 at
 * coordinates transformed by texture matrix 0. Bind puts Map1 on unit 0 and points the sampler
 * there, UnBind clears the shader, and FreeGL deletes the program and frees the children.
 */
using Tao.OpenGl;

using Talnetec.Core.Mesh;
using Talnetec.Core.Log;
using Talnetec.Core.Math3d;
using Talnetec.Video.Video;

namespace Talnetec.Core.Mesh
{
    public class TexNameMaterial : MaterialBase
    {
        private Shader shader;
        public Texture Map1;

        /// <summary>
        /// Texture coordinates pass through gl_TextureMatrix[0], so a texture-matrix transform set
        /// on unit 0 moves or scales the sampled image.
        /// </summary>
        private string vertPass0 = @"
			void main( void )
			{
				gl_Position = ftransform();
				gl_TexCoord[0] = gl_TextureMatrix[0] * gl_MultiTexCoord0;
			}
		";

        private string fragPass0 = @"
			uniform sampler2D map1;

		void main( void )
		{
			gl_FragColor = texture2D(map1, gl_TexCoord[0].xy);
		}	
		";

        public TexNameMaterial()
        {
            shader = ShaderManager.LoadShaderByString("blendmaterial", vertPass0, fragPass0);
        }

        protected override void  Bind(int pass)
        {
            // Map1 is dereferenced without a check, so it must be assigned before rendering.
            Map1.Bind(0);

            shader.Bind();
            shader.SetUniform("map1", 0);
        }

        protected override void  UnBind(int pass)
        {
            Shader.UnBind();
        }

        public override void FreeGL()
        {
            shader.DeleteProgram();
            foreach (SceneNode child in Children) child.FreeGL();
        }
    }
}
