/*
 * Shows a spectrum analyser overlay: a white frame, 32 purple bars read from the shared
 * Parser.FftBar table at a chosen decay column, grey peak markers from bandmax and a blue trace of
 * the 1024 values in b. It then draws the Texture over the full view at half alpha. Once
 * Initialize has hooked the keyboard, the X key toggles the effect on and off.
 */
using System;
using System.ComponentModel;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using OpenTK.Input;

namespace Talnetec.Effects
{
	public class Fft : Effect
	{
		private Texture texture;
		[Parameter]
		public Texture Texture
		{
			get { return this.texture; }
			set { this.texture = value; }
		}

		Parser showDecay = new Parser("31");
		[Parameter]
		[DefaultValue(typeof(Parser), "31")]
		public Parser ShowDecay
		{
			get { return showDecay; }
			set { showDecay = value; }
		}


		float[] b = new float[1024];
    	float[] band = new float[32];
    	float[] bandmax = new float[32];

		public override void Initialize()
		{
			if (Talnetec.Core.Core.KeyboardDevice != null)
			{
				Talnetec.Core.Core.KeyboardDevice.KeyDown += new EventHandler<KeyboardKeyEventArgs>(KeyboardDevice_KeyDown);
			}
		}

		void KeyboardDevice_KeyDown(object sender, KeyboardKeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.X:
					this.Enabled = !Enabled;
					break;
			}
		}

		private void drawSquare()
		{
			GL.Begin(BeginMode.Quads);
			GL.TexCoord2(0, 0); GL.Vertex2(-1, -1);
			GL.TexCoord2(1, 0); GL.Vertex2(1, -1);
			GL.TexCoord2(1, 1); GL.Vertex2(1, 1);
			GL.TexCoord2(0, 1); GL.Vertex2(-1, 1);
			GL.End();
		}

		
		public override object Draw()
		{
			showDecay.SetVar(0, Timer);
			// ShowDecay picks the second index into FftBar and is clamped to 0..31, so a value of
			// 40 reads column 31.
			int decay = (int)Math.Min(Math.Max(0f, showDecay.Get()), 31f);

			GL.Disable(EnableCap.Blend);
			// Ortho
			GL.MatrixMode(MatrixMode.Projection);
			GL.PushMatrix();
			GL.LoadIdentity();
			// Bottom 1.1 and top -0.1 flip the y axis so values grow downward; bars stand on y = 1
			// and rise by 0.25 per unit of band value.
			GL.Ortho(-0.1f, 1.1f, 1.1f,  -0.1f, -1, 1);

			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();
			GL.LoadIdentity();

			GL.Begin(OpenTK.Graphics.OpenGL.BeginMode.LineStrip);
			GL.Color3(1, 1, 1);
			GL.Vertex2(0.0, 0.51);
			GL.Vertex2(1.0, 0.51);
			GL.Vertex2(1, 1);
			GL.Vertex2(0, 1);
			GL.Vertex2(0.0, 0.51);
			GL.End();


			// The values are copied into the 32-entry band array, so FftBar's first dimension must
			// not exceed 32.
			for (int i = 0; i < Parser.FftBar.GetLength(0); i++)
			{
				band[i] = Parser.FftBar[i, decay];
			}


			GL.Begin(OpenTK.Graphics.OpenGL.BeginMode.Quads);

			for (int i = 0; i < band.Length; i++)
			{
				GL.Color3(0.5f, 0f, 0.5f);
				double left = (double)i / (double)band.Length;
				double top = (1.0 - band[i] * 0.25);
				double width = 0.02;


				GL.Vertex2(left, 1.0);
				GL.Vertex2(left + width, 1.0);
				GL.Vertex2(left + width, top);
				GL.Vertex2(left, top);

				GL.Color3(0.5f, 0.5f, 0.5f);
				top = 1.0 - bandmax[i] * 0.25;
				double height = 0.005;



				GL.Vertex2(left, top + height);
				GL.Vertex2(left + width, top + height);
				GL.Vertex2(left + width, top);
				GL.Vertex2(left, top);



			}
			GL.End();

			GL.Begin(OpenTK.Graphics.OpenGL.BeginMode.LineStrip);
			
			GL.Color3(0, 0, 1);
			for (int i = 0; i < b.Length; i++)
			{
				GL.Vertex2(((double)i) / (double)b.Length, 1.0 - b[i] * 0.25);
			}
			GL.End();


			// Pops the modelview and then the projection matrix pushed above, in reverse order,
			// before the texture pass.
			GL.PopMatrix();
			GL.MatrixMode(MatrixMode.Projection);
			GL.PopMatrix();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.LoadIdentity();
			
			// Blend was disabled for the graph and is switched back on here so that the 0.5 alpha
			// takes effect.
			GL.Color4(1f, 1f, 1f, 0.5f);
			GL.Enable(EnableCap.Texture2D);

			GL.Enable(EnableCap.Blend);
			setBlend();

			Texture.Bind(0);
			drawSquare();

			return 0;
		}
	}
}
