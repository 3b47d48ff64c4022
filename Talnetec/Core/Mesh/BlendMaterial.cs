/*
 * Mixes two textures per pixel by a mask, using a GLSL program that the constructor builds from
 * embedded source. Bind puts Map1, Map2 and Mask on units 0 to 2 and points each sampler at its
 * unit. UnBind clears the shader, and FreeGL deletes the program and frees the child nodes.
 */
using Tao.OpenGl;

using Talnetec.Core.Mesh;
using Talnetec.Core.Log;
using Talnetec.Core.Math3d;
using Talnetec.Video.Video;

namespace Talnetec.Core.Mesh
{
    public class BlendMaterial : MaterialBase
    {
        private Shader shader;
        public Texture Map1;
        public Texture Map2;
        public Texture Mask;

        private string vertPass0 = @"
			void main( void )
			{
				gl_Position = ftransform();
				gl_TexCoord[0] = gl_MultiTexCoord0;
				gl_TexCoord[1] = gl_MultiTexCoord1;
				gl_TexCoord[2] = gl_MultiTexCoord2;
			}
		";

        /// <summary>
        /// Per channel, color = map1*(1-m) + map2*m, with m taken from the mask; for example m =
        /// 0.25 gives 75% map1 and 25% map2, and alpha is forced to 1.
        /// </summary>
        private string fragPass0 = @"
			uniform sampler2D map1;
		uniform sampler2D map2;
		uniform sampler2D mask;

		void main( void )
		{
			vec4 m = texture2D(mask, gl_TexCoord[2].xy);
			vec4 color = (texture2D(map1, gl_TexCoord[0].xy) * (vec4(1)-m)) + (texture2D(map2, gl_TexCoord[1].xy) * m);
			color.w = 1.0;
			gl_FragColor = color;
		}	
		";

        public BlendMaterial()
        {
            shader = ShaderManager.LoadShaderByString("blendmaterial", vertPass0, fragPass0);
        }

        protected override void  Bind(int pass)
        {
            // All three textures are dereferenced, so each must be assigned before rendering;
            // these unit numbers must match the SetUniform values below.
            Map1.Bind(0);
            Map2.Bind(1);
            Mask.Bind(2);

            shader.Bind();
            shader.SetUniform("map1", 0);
            shader.SetUniform("map2", 1);
            shader.SetUniform("mask", 2);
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
