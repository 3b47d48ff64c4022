/*
 * Draws a texture warped and faded across a 24 by 16 point mesh. Each frame, Draw feeds the timer
 * and each point's column and row fractions into the three formula parameters and stores the
 * results in per-point arrays. It then emits 15 quad strips that read those arrays for texture
 * coordinates and vertex alpha. The arrays are sized once in the constructor from width and
 * height, so those must not change afterwards.
 */
using System;
using OpenTK.Graphics;
using Talnetec.Core;
using System.ComponentModel;

namespace Talnetec.Effects
{
    public class Grid : Effect
    {
        public String Name = "Grid";

        /// <summary>
        /// Row-major per-point results, indexed row * width + column, filled and consumed within
        /// one Draw call.
        /// </summary>
        private float[] coord_u;
        private float[] coord_v;
        private float[] coord_alpha;

        /// <summary>
        /// Formula variable slots used by Draw: 0 holds the timer, 1 the column fraction, 2 the row
        /// fraction.
        /// </summary>
        public Parser m_u = Effect.Parser0;
        public Parser m_v = Effect.Parser0;
        public Parser m_alpha = Effect.Parser1;

        [Description("texture u coordinate")]
        [Parameter]
        public Parser u
        {
            get { return m_u; }
            set { m_u = value; }
        }
        [Description("texture v coordinate")]
        [Parameter]
        public Parser v
        {
            get { return m_v; }
            set { m_v = value; }
        }
        [Description("alpha")]
        [Parameter]
        public Parser alpha
        {
            get { return m_alpha; }
            set { m_alpha = value; }
        }

        [Description("tijd dingetje")]
        [Parameter]
        public float timer = 0;
        private int width;
        private int height;
        private float counter;
       
        public Texture m_texture;
        [Description("texture object")]
        [Parameter]
        public Texture texture
        {
            get { return m_texture; }
            set { m_texture = value; }
        }


       
        
        public void Deinitialize()
        {
           
        }

       

       
        public Grid() : base() 
        {
            width = 24;
            height = 16;
            coord_u = new float[width * height];
            coord_v = new float[width * height];
            coord_alpha = new float[width * height];
           

        }

        public void Initialize()
        {
            
        }

        ~Grid()
        {
           
        }
        public override Object Draw()
        {
            counter = timer;
            u.SetVar(0, counter);
            v.SetVar(0, counter);
            alpha.SetVar(0, counter);
            counter += 0.1f;
            // Blending by source alpha lets the alpha formula fade the mesh over whatever was
            // drawn before it.
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.PushMatrix();
            GL.LoadIdentity();
            // The projection maps grid indices straight onto the viewport, with y flipped so row 0
            // is at the top; vertex (23, 15) lands on the bottom-right corner.
            GL.Ortho(0, width - 1, height - 1, 0, -10, 10);
            m_texture.Bind();
            GL.Enable(EnableCap.Texture2D);
            
            for (int a = 0; a < height; a++)
            {
                // The row fraction a / height runs from 0 up to 15/16 and never reaches 1; row 8
                // gives 0.5.
                u.SetVar(2, (float)a / (float)height);
                v.SetVar(2, (float)a / (float)height);
                alpha.SetVar(2, (float)a / (float)height);
                 
                for (int b = 0; b < width; b++)
                {
                    u.SetVar(1, (float)b / (float)width);
                    v.SetVar(1, (float)b / (float)width);
                    alpha.SetVar(1, (float)b / (float)width);
                    coord_u[a * width + b] = (float)u.Calculate();
                    coord_v[a * width + b] = (float)v.Calculate();
                    coord_alpha[a * width + b] = (float)alpha.Calculate();
                    
                }
            }
            // Each strip joins row a to row a + 1 by alternating their vertices, giving 23 quads
            // per strip and 15 strips in total.
            for (int a = 0; a < height - 1; a++)
            {
                GL.Begin(BeginMode.QuadStrip);
                for (int b = 0; b < width; b++)
                {
                    GL.Color4(1.0f, 1.0f, 1.0f, coord_alpha[a * width + b]);
                    GL.TexCoord2(coord_u[a * width + b], coord_v[a * width + b]);
                    GL.Vertex2((float)b, (float)(a));
                    GL.Color4(1.0f, 1.0f, 1.0f, coord_alpha[(a + 1) * width + b]);
                    GL.TexCoord2(coord_u[(a + 1) * width + b], coord_v[(a + 1) * width + b]);
                    GL.Vertex2((float)b, (float)(a + 1));
                   
                }
                GL.End();

            }
            // Restores the modelview matrix pushed above, so later drawing sees it unchanged.
            GL.PopMatrix();
            return null;
        }
    }
}
