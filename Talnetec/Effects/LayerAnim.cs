/*
 * Plays a flipbook from a texture sheet laid out in HorizontalFrames columns by VerticalFrames
 * rows. Position picks the frame, and the default "t" steps through the sheet as Timer runs. The
 * chosen cell is mapped onto a quad from -1 to 1, scaled by Width/Height and moved by X/Y.
 */
using System;
using Talnetec.Core;
using Talnetec.Core.Wot;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.ComponentModel;

namespace Talnetec.Effects
{
    public class LayerAnim : Effect
    {
        Parser position = new Parser("t");
        Parser horizontalFrames = new Parser("16");
        Parser verticalFrames = new Parser("16");
        Parser x = new Parser("0");
        Parser y = new Parser("0");
        Parser width = new Parser("1");
        Parser height = new Parser("1");

        private Texture texture;

        [Parameter]
        public Texture Texture
        {
            get{ return texture;}
            set{ texture = value;}
        }

        [DefaultValue(typeof(Parser), "t"), Parameter]
        public Parser Position { get { return position; } set { position = value; } }
        [DefaultValue(typeof(Parser), "16"), Parameter]
        public Parser HorizontalFrames { get { return horizontalFrames; } set { horizontalFrames = value; } }
        [DefaultValue(typeof(Parser), "16"), Parameter]
        public Parser VerticalFrames { get { return verticalFrames; } set { verticalFrames = value; } }
        [DefaultValue(typeof(Parser), "0"), Parameter]
        public Parser X { get { return x; } set { x = value; } }
        [DefaultValue(typeof(Parser), "0"), Parameter]
        public Parser Y { get { return y; } set { y = value; } }
        [DefaultValue(typeof(Parser), "1"), Parameter]
        public Parser Width { get { return width; } set { width = value; } }
        [DefaultValue(typeof(Parser), "1"), Parameter]
        public Parser Height { get { return height; } set { height = value; } }


        public override object Draw()
        {
            verticalFrames.SetVar('t', Timer);
            horizontalFrames.SetVar('t', Timer);
            position.SetVar('t', Timer);
            width.SetVar('t', Timer);
            height.SetVar('t', Timer);
            x.SetVar('t', Timer);
            y.SetVar('t', Timer);

            float hframes = horizontalFrames.Get(Timer);
            float vframes = verticalFrames.Get(Timer);
            // Total frame count, for example 16 × 16 = 256.
            float allframes = hframes * vframes;

            float pos = position.Get(Timer);

            texture.Bind();
            GL.Enable(EnableCap.Texture2D);
            GL.Disable(EnableCap.DepthTest);
            setBlend();


            GL.PushMatrix();
            GL.LoadIdentity();
            // Scale is applied before translate, so X and Y are given in scaled units.
            GL.Scale(width.Get(Timer), height.Get(Timer), 1);
            GL.Translate(x.Get(Timer), y.Get(Timer), 0);

            
            // Only the fractional part of the position counts: frame index = floor(frac*allframes)
            // and column = index mod hframes. For position 0.3 on a 16×16 sheet, 76.8 gives frame
            // 76, column 12, so xx = 0.75. Because C# % keeps the sign, a negative position gives
            // a negative fraction.
            double xx = Math.Floor((pos%1 * allframes) % hframes) / hframes;
            // Row = floor(76.8/16) = 4 counts down from the top, so yy = 1 − 4/16 − 1/16 = 0.6875,
            // the bottom edge of that row's band.
            double yy = (1 - Math.Floor((pos%1) * allframes / hframes) / vframes - 1 / vframes) % 1;

            GL.MatrixMode(MatrixMode.Modelview);
            GL.Begin(BeginMode.Quads);
            
            // Each corner samples one cell of width 1/hframes and height 1/vframes.
            GL.TexCoord2(xx, yy); GL.Vertex2(-1, -1);
            GL.TexCoord2(xx + (1d / hframes), yy); GL.Vertex2(1, -1);
            GL.TexCoord2(xx + (1d / hframes), yy + (1d / vframes)); GL.Vertex2(1, 1);
            GL.TexCoord2(xx, yy + (1d / vframes)); GL.Vertex2(-1, 1);
            
            

            GL.End();
            GL.PopMatrix();
            return 0;
        }

    }
}
