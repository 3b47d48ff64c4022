/*
 * Reads the currently bound texture back from the GPU, blurs its pixels in place on the CPU, and
 * uploads the result into the same texture. Each pixel is mixed with its left and upper
 * neighbours, weighted by two expressions evaluated at the effect's timer.
 */
using Talnetec.Core;
using OpenTK.Graphics.OpenGL;
using System;

namespace Talnetec.Effects {
    public class Blur : Effect {
        [Parameter]
        public Texture texture;
        [Parameter]
        public Parser lengthX = new Parser("1");
        [Parameter]
        public Parser lengthY = new Parser("1");
        /// <summary>
        /// Pixel buffer kept between frames and only reallocated when the texture holds more pixels
        /// than it does.
        /// </summary>
        private uint[] data = new uint[1024 * 256];
        public override object Draw() {
            setBlend();
            lengthX.SetVar(0, Timer);
            lengthY.SetVar(0, Timer);
            texture.Bind();
            int[] width = new int[1], height = new int[1];
            GL.GetTexLevelParameter(TextureTarget.Texture2D, 0, GetTextureParameter.TextureWidth, width);
            GL.GetTexLevelParameter(TextureTarget.Texture2D, 0, GetTextureParameter.TextureHeight, height);
            if (data.Length < width[0] * height[0])
                data = new uint[width[0] * height[0]];
            GL.GetTexImage(TextureTarget.Texture2D, 0, PixelFormat.Rgba, PixelType.UnsignedByte, data);
            // Weights are out of 256: 0 keeps the pixel unchanged, and 256 replaces it with the
            // neighbour.
            short aX = Convert.ToInt16(lengthX.Get(Timer));
            int aY = Convert.ToInt32(lengthY.Get(Timer));
            unchecked {
                // Starts at row 1, column 1 so the left and upper neighbours always exist: p
                // begins at width-1 and is incremented before use, giving width+1 for the first
                // pixel.
                int p = width[0] - 1;
                for (int j = 1; j < height[0]; j++) {
                    p++;
                    for (int i = 1; i < width[0]; i++) {
                        p++;
                        {
                            // Masking splits the four channels into two interleaved pairs, leaving
                            // 8 free bits above each channel so that one multiply blends two
                            // channels at once.
                            uint left = data[p - 1] & 0x00ff00ff;
                            uint mid = data[p + 0] & 0x00ff00ff;
                            uint up = data[p - width[0]] & 0x00ff00ff;
                            uint left1 = (data[p - 1] & 0xff00ff00) >> 8;
                            uint mid1 = (data[p + 0] & 0xff00ff00) >> 8;
                            uint up1 = (data[p - width[0]] & 0xff00ff00) >> 8;
                            uint L = (uint)((((left - mid) * aX) >> 8) + mid) & 0x00ff00ff;
                            uint L1 = (uint)((((left1 - mid1) * aX) >> 8) + mid1) & 0x00ff00ff;
                            // The vertical blend takes the already horizontally blended value L.
                            uint U = (uint)((((L - up) * aY) >> 8) + up) & 0x00ff00ff;
                            uint U1 = (uint)((((L1 - up1) * aY) >> 8) + up1) & 0x00ff00ff;
                            // Writing in place means later pixels read neighbours that are already
                            // blurred, so the smear carries across the image.
                            data[p] = U + (U1 << 8);
                        }
                    }
                }
            }
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, width[0], height[0], 0, PixelFormat.Rgba, PixelType.UnsignedByte, data);
            return 0;
        }
    }
}
