using System;
using Talnetec.Core;
using OpenTK.Graphics;

namespace Talnetec.Effects {
    public class Blur : Effect {
        [Parameter]
        public Texture texture;               // the texture that will be the canvas for the drawing
        
        [Parameter]
        public float timer;                   // value passed to the length expressions as their first variable
        
        private uint[] data = new uint[262144];    // texture data buffer

        [Parameter]
        public Parser lengthX = new Parser("1");
        [Parameter]
        public Parser lengthY = new Parser("1");

        public Blur() {}

        public override object Draw () {
            lengthX.SetVar(0, timer);
            lengthY.SetVar(0, timer);
            texture.Bind();
            int[] tmp, width;                     // texture width and height are read in these vector
            short alpha;                          // horizontal interpolation factor
            int bindingSize;                      // number of pixels between consecutive rows in the texture data buffer
            int j,i;                              // j - index in the data buffer, i - y axis
            uint topL, topR, botL,                // R and B bytes in the 3 pixels
                 topL2, topR2, botL2,             // G and A bytes in the 3 pixels
                 midT, midTB,                     // R and B bytes, interpolation
                 midT2, midTB2;                   // G and A bytes, interpolation

            // texture width and height reading
            tmp=new int[1];
            width=new int[1];
            GL.GetTexLevelParameter(TextureTarget.Texture2D, 0, GetTextureParameter.TextureWidth, tmp);
            GL.GetTexLevelParameter(TextureTarget.Texture2D, 0, GetTextureParameter.TextureHeight, width);
            if (data.Length < tmp[0]*width[0])
                data = new uint[tmp[0]*width[0]];

            // texture pixel data reading
            GL.GetTexImage(TextureTarget.Texture2D, 0, PixelFormat.Rgba, 
                            PixelType.UnsignedInt8888Reversed, data);
            
            alpha=Convert.ToInt16(lengthX.Calculate()); 

            int heightCut=Convert.ToInt32(lengthY.Calculate());

            bindingSize=tmp[0];
            j=bindingSize-1;

            for (i=1;i<width[0];i++) {

                j++;

                for (int k=1; k<tmp[0]; k++) {
                    j++;

                    // Besides the current pixel, we need the pixel to its left and the pixel above it.
                    //All this computations are in 32 bits vectors. So the bytes should be divided in R and B (these bytes are in an even place) and 
                    //G and A bytes (odd places in the 32 bits vectors). Obviously each 8 bits value corresponds to one color and its transparency value.
                    topL=data[j-1]& 0b00000000_11111111_00000000_11111111;
                    botL=data[j]& 0b00000000_11111111_00000000_11111111;
                    topR=data[j-bindingSize]& 0b00000000_11111111_00000000_11111111;

                    topL2=(data[j-1]& 0b11111111_00000000_11111111_00000000)>>8;
                    botL2=(data[j]& 0b11111111_00000000_11111111_00000000)>>8;
                    topR2=(data[j-bindingSize]& 0b11111111_00000000_11111111_00000000)>>8;

                    // Horizontal interpolation
                    midT=(uint)((((topL-botL)*alpha)>>8)+botL);
                    midT&=0b00000000_11111111_00000000_11111111;
                    
                    midT2=(uint)((((topL2-botL2)*alpha)>>8)+botL2);
                    midT2&=0b00000000_11111111_00000000_11111111;

                    // Vertical interpolation
                    midTB=(uint)((((midT-topR)*heightCut)>>8)+topR);
                    midTB&=0b00000000_11111111_00000000_11111111;

                    midTB2=(uint)((((midT2-topR2)*heightCut)>>8)+topR2);
                    midTB2&=0b00000000_11111111_00000000_11111111;


                    // uniting computed bytes
                    data[j]= midTB | (midTB2<<8);
                }
            }
            // texture binding
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, 
                            tmp[0], width[0], 0, PixelFormat.Rgba, PixelType.UnsignedByte, data);
            return 0;
        }
    }
}
