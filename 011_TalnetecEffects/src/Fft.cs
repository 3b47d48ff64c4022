/*
 * Draws an audio analyser: each frame it copies the input sample ring buffer into complex data,
 * plots it as a waveform, runs a forward FFT, log-scales the magnitudes, groups them into 32 bands
 * with decaying peak markers, and then overlays a textured quad. Draw does nothing and returns
 * null until enable is set.
 */
using OpenTK.Graphics;
using System;
using Exocortex.DSP;
using Talnetec.Core;

namespace Talnetec.Effects
{
	public class Fft : Effect
	{
		[Parameter]
		public Texture texture = null;
		[Parameter]
		public float timer = 0f;
		
		float[] b = new float[1024];
		float[] b2 = new float[1024];
		/// <summary>
		/// Sized to the input buffer, so the FFT length follows the buffer length.
		/// </summary>
		Complex[] data = new Complex[Core.Core.Music.Input.Buffer.Length];

		int[] xscale256 = new int[]{ 0, 1, 2, 3, 5, 7, 10, 14, 20, 28, 40, 54, 74, 101, 137, 187, 255 };
		/// <summary>
		/// Band edges in half-bin units: band j spans bins xscale512[j]*2 up to xscale512[j+1]*2,
		/// so it needs 33 entries for 32 bands.
		/// </summary>
		int[] xscale512 = new int[]{ 0, 1, 2, 3, 4, 5, 6, 8, 10, 12, 14, 17, 20, 24, 28, 34, 40, 48, 56, 68, 80, 94, 108, 120, 148, 175, 201, 236, 274, 324, 374, 442, 511 };
		
		float[] band = new float[32];
		float[] bandmax = new float[32];

		bool enable = false;


		public override void Initialize ()
		{
		}
		
		Texture t;
		
		void drawSquare()
		{
			GL.Begin( BeginMode.Quads );
			GL.TexCoord2( 0, 0 ); GL.Vertex2( -1, -1 );
			GL.TexCoord2( 1, 0 ); GL.Vertex2( 1, -1 );
			GL.TexCoord2( 1, 1 ); GL.Vertex2( 1, 1 );
			GL.TexCoord2( 0, 1 ); GL.Vertex2( -1, 1 );
			GL.End();
		}
		
		public override object Draw ()
		{
			if( !enable ){
				return null;
			}
			GL.Disable( EnableCap.Blend );
			
			GL.MatrixMode( MatrixMode.Projection );
			GL.PushMatrix();
			GL.LoadIdentity();
			// Bottom 1.1 and top -0.1 flip y so 0 is at the top, with a 0.1 margin; the waveform
			// panel spans y 0 to 0.49 and the spectrum panel 0.51 to 1.
			GL.Ortho( -0.1f, 1.1f, 1.1f, -0.1f, -1.0, 1.0 );
			GL.MatrixMode( MatrixMode.Modelview );
			GL.PushMatrix();
			GL.LoadIdentity();
			
			GL.Begin( BeginMode.LineStrip );
			GL.Color3( 1, 1, 1 );
			GL.Vertex2( 0, 0.49 );
			GL.Vertex2( 0, 0 );
			GL.Vertex2( 1, 0 );
			GL.Vertex2( 1, 0.49 );
			GL.Vertex2( 0, 0.49 );

			GL.Vertex2( 0, 0.51 );
			GL.Vertex2( 1, 0.51 );
			GL.Vertex2( 1, 1 );
			GL.Vertex2( 0, 1 );
			GL.Vertex2( 0, 0.51 );
			GL.End();
			
			
			for( int j = 0; j < Core.Core.Music.Input.Buffer.Length; j++ ){
				// Starting at BufferPos+1 and wrapping puts the oldest sample first.
				data[j].Re = Core.Core.Music.Input.Buffer[(Core.Core.Music.Input.BufferPos + j + 1) % Core.Core.Music.Input.Buffer.Length];
				data[j].Im = 0f;
			}
			
			GL.Begin( BeginMode.LineStrip );
			GL.Color3( 0, 1, 0 );
			for( int j = 0; j < data.Length; j++ )
			{
				GL.Vertex2( (double)j / data.Length, 0.25 + data[j].Re * 0.25 );
			}
			GL.End();
			
			Fourier.FFT( data, data.Length, FourierDirection.Forward );
			
			// Reads bins 0 to 1023, so the input buffer must hold at least 1024 samples.
			for( int j = 0; j < b.Length; j++ ){
				b[j] = (float)(data[j].Im * data[j].Im + data[j].Re * data[j].Re);
				b[j] = (float)Math.Sqrt( b[j] );
				
				// Log scale: a magnitude of e^4, about 54.6, becomes 1.0; magnitudes of 1 or less
				// become 0.
				if( b[j] > 1.0f ){
				 	b[j] = (float)(Math.Log( b[j] ) / 4.0);
				}else{
					b[j] = 0;
				}
				
				// Peak hold: jumps up at once and falls by 0.0005 per frame.
				if( b[j] > b2[j] )
					b2[j] = b[j];
				else
					b2[j] -= 0.0005f;
			}
			
			for( int j = 0; j < band.Length; j++ ){
				float tmp = 0.0f;
				// For example, band 10 takes the maximum of bins 28 to 33; the last band ends at
				// bin 1021.
				for( int k = xscale512[j] << 1; k < xscale512[j+1] << 1; k++ ){
					tmp = Math.Max( tmp, b[k] );
				}
				band[j] = tmp;
				if( band[j] > bandmax[j] )
					bandmax[j] = band[j];
				else
					bandmax[j] -= 0.001f;
			}
			
			GL.Begin( BeginMode.Quads );
			for( int j = 0; j < band.Length; j++ ){
				GL.Color3( 0.5f, 0.0f, 0.5f );
				
				double x = (double)j / (double)band.Length;
				// Bars grow upward from the panel bottom at y=1; a value of 1.0 gives a height of
				// 0.25.
				double y = 1.0-band[j]*0.25;
				double size = 0.02;
				
				GL.Vertex2( x, 1.0f );
				GL.Vertex2( x+size, 1.0f );
				GL.Vertex2( x+size, y );
				GL.Vertex2( x, y );
				
				GL.Color3( 0.5f, 0.5f, 0.5f );
			
				y = 1.0-bandmax[j]*0.25;
				double height = 0.005;
				GL.Vertex2( x, y+height );
				GL.Vertex2( x+size, y+height );
				GL.Vertex2( x+size, y );
				GL.Vertex2( x, y );
			}
			GL.End();
			
			GL.Begin( BeginMode.LineStrip );
			GL.Color3( 0, 0, 1 );
			for( int j = 0; j < b.Length; j++ ){
				GL.Vertex2( (double)j / (double)b.Length, 1.0-b[j]*0.25 );
			}
			GL.End();
			
			
			GL.PopMatrix();
			GL.MatrixMode( MatrixMode.Projection );
			GL.PopMatrix();
			GL.MatrixMode( MatrixMode.Modelview );
			
			
			GL.Color4( 1,1,1,1 );
			GL.Enable( EnableCap.Texture2D );
			GL.Enable( EnableCap.Blend );
			// The texture is loaded on the first draw only and reused afterwards.
			if (t == null)
				t = new Texture("fft-numbers.png");
			t.Bind();
			drawSquare();
			
			return 0;
		}

	}
}
