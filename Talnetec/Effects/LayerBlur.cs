/*
 * Produces a soft glow or blur by stacking many faint copies of a texture. The copies are offset
 * around a circle and added together with OneOne blending.
 */
using System;
using Talnetec.Core;
using Talnetec.Core.Wot;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Diagnostics;
using System.ComponentModel;

namespace Talnetec.Effects
{
    public class LayerBlur : Effect
    {
        private Texture texture;
        private Parser radius = new Parser("s(0.2)*0.3");
        private Parser steps = new Parser("34");

        public LayerBlur()
        {
            // Additive blending means the copies sum, so each one is drawn with alpha 1/steps.
            BlendType = BlendType.OneOne;
            Debug.WriteLine("LayerBlur constructor called");
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "s(0.2)*0.3")]
        public Parser Radius
        {
            get { return radius; }
            set { radius = value; }
        }

        [Parameter]
        [DefaultValue(typeof(Parser), "34")]
        public Parser Steps
        {
            get { return steps; }
            set { steps = value; }
        }

        [Parameter]
        public Texture Texture
        {
            get { return texture; }
            set { texture = value; }
        }

        public override void Initialize()
        {
        }
        public override object Draw()
        {
            radius.SetVar('t', Timer);
            steps.SetVar('t', Timer);
            GL.PushMatrix();
            GL.LoadIdentity();
            GL.Ortho(0.0, 1.0, 0.0, 1.0, 100, -100);
            texture.Bind();
            setBlend();
            // For 34 steps the angle grows by about 0.0294 per turn, giving roughly 34 copies.
            // With 0 steps it becomes infinite, so the loop draws a single quad.
            float dstep = 1.0f / (Math.Abs(steps.Get(Timer)));
            float radius1 = radius.Get(Timer);
            GL.Color4(1.0f, 1.0f, 1.0f, dstep);
            GL.Enable(EnableCap.Texture2D);
            GL.Begin(BeginMode.Quads);
            for (float hoek = 0; hoek < 1.0f; hoek += dstep)
            {
                // Offset points around a circle of the given radius. The 0.001*Timer term slowly
                // turns the ring, and a negative radius flips the offset direction.
                float xoff = (float)Math.Sin(hoek * 2.0 * Math.PI + 0.001f * Timer) * radius1;
                float yoff = (float)Math.Cos(hoek * 2.0 * Math.PI + 0.001f * Timer) * radius1;
                float radius2 = Math.Abs(radius1);
                // The quad grows by |radius| on every side of the unit square, so the image stays
                // wider than the offsets.
                GL.TexCoord2(0, 0); GL.Vertex2((-radius2) + xoff, (-radius2) + yoff);
                GL.TexCoord2(1, 0); GL.Vertex2((1 + radius2) + xoff, (-radius2) + yoff);
                GL.TexCoord2(1, 1); GL.Vertex2((1 + radius2) + xoff, (1 + radius2) + yoff);
                GL.TexCoord2(0, 1); GL.Vertex2((-radius2) + xoff, (1 + radius2) + yoff);
            }
            GL.End();
            GL.PopMatrix();
            return 0;
        }

    }
}
