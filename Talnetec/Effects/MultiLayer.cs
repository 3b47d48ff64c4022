using System.ComponentModel;
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Effects
{
    /// <summary>
    /// Draws several shifted, fading layers of a texture.
    /// </summary>
    public class MultiLayer : Effect
    {
        private Texture texture;
        private Parser u = new Parser("0.1");
        private Parser v = new Parser("0.1");
        private Parser su = new Parser("0.1");
        private Parser sv = new Parser("0.1");
        private Parser alpha = new Parser("1-x");
        private Parser steps = new Parser("5");


        /// <summary>
        /// Default Constructor
        /// </summary>
        public MultiLayer()
        {
            console.TraceInformation("multi layer constructor called");
        }

        /// <summary>
        /// Shift the layers in the U coordinate
        /// </summary>
        [Parameter]
        [DefaultValue(typeof(Parser), "0.1")]
        public Parser U
        {
            get
            {
                return u;
            }
            set
            {
                u = value;
            }
        }

        /// <summary>
        /// Shift the layers in the V coordinate
        /// </summary>
        [DefaultValue(typeof(Parser), "0.1")]
        [Parameter]
        public Parser V
        {
            get
            {
                return v;
            }
            set
            {
                v = value;
            }
        }

        /// <summary>
        /// Scale the layers in the U coordinate
        /// </summary>
        [DefaultValue(typeof(Parser), "0.1")]
        [Parameter]
        public Parser Su
        {
            get
            {
                return su;
            }
            set
            {
                su = value;
            }
        }

        /// <summary>
        /// Scale the layers in the V coordinate
        /// </summary>
        [Parameter]
        [DefaultValue(typeof(Parser), "0.1")]
        public Parser Sv
        {
            get
            {
                return sv;
            }
            set
            {
                sv = value;
            }
        }

        /// <summary>
        /// Will be used witch variable x starting from 0 and adding 1/steps the phaseshift amount. Starting value is the same for all of the layers.
        /// </summary>
        [DefaultValue(typeof(Parser), "1-x")]
        [Parameter]
        public Parser Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                alpha = value;
            }
        }

        /// <summary>
        /// Numbers of layers to draw. Less layers means faster, but a more "laggy" effect.
        /// </summary>
        [Parameter]
        [DefaultValue(typeof(Parser), "5")]
        public Parser Steps
        {
            get
            {
                return steps;
            }
            set
            {
                steps = value;
            }
        }

        /// <summary>
        /// Texture Input
        /// </summary>
        [Parameter]
        public Texture Texture
        {
            get
            {
                return texture;
            }
            set
            {
                texture = value;
            }
        }

        
        /// <summary>
        /// Called once on creation
        /// </summary>
        public override void Initialize()
        {

        }

        /// <summary>
        /// Called every frame draw
        /// </summary>
        /// <returns></returns>
        public override object Draw()
        {
            u.SetVar(0, (float)Timer);
            v.SetVar(0, (float)Timer);
            steps.SetVar(0, (float)Timer);
            GL.PushMatrix();
            GL.Ortho(0f, 1f, 0f, 1f, 100, -100);
            texture.Bind();

            setBlend();

            float stepSize = 1f / steps.Get(Timer);

            GL.Enable(EnableCap.Texture2D);
            GL.Begin(BeginMode.Quads);

            for (float pos = 0; stepSize > 0 && pos < 1; pos += stepSize)
            {
                u.SetVar(1, pos);
                v.SetVar(1, pos);
                alpha.SetVar(1, pos);
                float uVal = u.Get(Timer);
                float vVal = v.Get(Timer);
                float a = alpha.Get(Timer);
                GL.Color4(1f, 1f, 1f, a);
                GL.TexCoord2(0f + uVal, 1f + vVal); GL.Vertex2(0, 0);
                GL.TexCoord2(1f + uVal, 1f + vVal); GL.Vertex2(1, 0);
                GL.TexCoord2(1f + uVal, 0f + vVal); GL.Vertex2(1, 1);
                GL.TexCoord2(0f + uVal, 0f + vVal); GL.Vertex2(0, 1);
            }
            GL.End();
            GL.PopMatrix();
            return 0;
        }
    }
}
