/*
 * Renders a texture onto a full-screen quad through a fragment shader that snaps each texture
 * coordinate to a coarse grid, which makes the image blocky. Initialize compiles the shader. Draw
 * then passes the timer-driven size expression to the shader as blockyNess each frame, so
 * Initialize must run before the first Draw.
 */
using System.ComponentModel;
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Effects
{
    /// <summary>
    /// Allows the pixelation of a texture.
    /// </summary>
    public class Pixelater : Effect
    {
        private Shader shader;
        
        /// <summary>
        /// Called once on creation
        /// </summary>
        public override void Initialize()
        {
            shader = ShaderManager.LoadShaderByString("Pixelater", ShaderManager.VertexShaderScreenAlignedQuad, fragmentShaderString);
        }
        
        /// <summary>
        /// A block is 1/(blockyNess*255) wide in texture space. With blockyNess 1 and u 0.8,
        /// int(76.5) gives 76, and 76/255+0.5 is about 0.798. Because int() truncates toward zero,
        /// the block that straddles 0.5 is twice as wide as the others.
        /// </summary>
        private string fragmentShaderString = @"uniform sampler2D Texture0;
		uniform float blockyNess;

		void main(void) {
			float u =  gl_TexCoord[0].x;
			float v =  gl_TexCoord[0].y;
			u = float(float(int((u - 0.5) * blockyNess * 255.0)) / blockyNess) / 255.0 + 0.5;
			v = float(float(int((v - 0.5) * blockyNess * 255.0)) / blockyNess) / 255.0 + 0.5;
			gl_FragColor = texture2D( Texture0, vec2(u,v) );
		}";

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Pixelater()
        {

        }

        /// <summary>
        /// Define the texture to pixelate
        /// </summary>
        [Parameter]
        public Texture texture
        {
            get { return m_texture; }
            set { m_texture = value; }
        }
        private Texture m_texture;

        /// <summary>
        /// A multiplyer method
        /// </summary>
        [DefaultValue(typeof(Parser), "0.4*t+0.01")]
        [Parameter]
        public Parser size { get { return m_size; } set { m_size = value; } }
        private Parser m_size = new Parser("0.4*t+0.01");

        /// <summary>
        /// Called every frame draw
        /// </summary>
        /// <returns>a 0 so chains do not get overloaded</returns>
        public override object Draw()
        {
            m_size.SetVar(0, Timer);
            setBlend();
            shader.Bind();
            // Larger values give smaller blocks. The default expression gives 0.01 when its
            // variable is 0, which makes each block about 0.39 of the texture wide.
            shader.SetUniform("blockyNess", (float)m_size.Get(Timer));

            GL.PushMatrix();
            GL.LoadIdentity();

            // Unit 0 matches the sampler index that the shader reads as Texture0.
            shader.SetUniform("Texture0", 0);
            m_texture.Bind();

            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();
            GL.Begin(BeginMode.Quads);
                GL.TexCoord2(0,0);
                GL.Vertex2(-1, -1);
                GL.TexCoord2(1,0);
                GL.Vertex2(1, -1);
                GL.TexCoord2(1,1);
                GL.Vertex2(1, 1);
                GL.TexCoord2(0,1);
                GL.Vertex2(-1, 1);
            GL.End();
            GL.PopMatrix();
            Shader.UnBind();
            return 0;
        }
    }
}
