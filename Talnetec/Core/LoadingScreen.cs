/*
 * Draws a loading screen with a background image and a progress bar, redrawn as log traffic
 * arrives. The constructor subscribes DoTick to the progress listener's count events. Each
 * accepted tick lets the host process events, draws the frame, asks the host to swap buffers, then
 * reports a percentage string through a callback. DoneLoading must be called to stop the redraws.
 */
using System;
using System.Threading;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
	public class LoadingScreen
	{
		private Thread mainThread;

		#region event InfoString

		public event EventHandler<InfoStringEventArgs> InfoStringCallback;

		/// <summary>
		/// Raises the InfoString event.
		/// </summary>
		/// <param name="info">
		/// A <see cref="System.String"/> that holds the info-message which is being raised.
		/// </param>
		private void raiseInfoStringCallback(String info)
		{
			if (InfoStringCallback != null)
			{
				InfoStringCallback(this, new InfoStringEventArgs(info));
			}
		}

		#endregion

		#region ProcessEvents



		public event EventHandler<EventArgs> ProcessEventsCallback;

		/// <summary>
		/// Raises the ProcessEvents event.
		/// </summary>
		private void raiseProcessEventsCallback()
		{
			if (ProcessEventsCallback != null)
			{
				ProcessEventsCallback(this, EventArgs.Empty);
			}
		}

		#endregion

		#region event SwapBuffers



		public event EventHandler<EventArgs> SwapBuffersCallback;

		/// <summary>
		/// Raises the SwapBuffers event.
		/// </summary>
		private void raiseSwapBuffersCallback()
		{
			if (SwapBuffersCallback != null)
			{
				SwapBuffersCallback(this, EventArgs.Empty);
			}
		}



		#endregion

		TextureFile background;

		/// <summary>
		/// Time of the last redraw, used to throttle DoTick.
		/// </summary>
		System.DateTime t2 = DateTime.Now;

		public LoadingScreen()
		{
			mainThread = Thread.CurrentThread;
			background = new TextureFile(Configuration.get().LoadingImage);
			background.Load();
			Logger.ptl.OnIncreased += DoTick;
		}

		private void DoTick(object sender, Logger.ProgressTraceListener.ProgressEventArgs e)
		{
			// Log events can fire on any thread; only the thread that built the screen draws, so
			// GL calls stay on that thread.
			if (mainThread != Thread.CurrentThread) { return; }
			// Throttles redraws to at most one every 0.06 seconds; t2 moves only when a frame is
			// actually drawn.
			if ((DateTime.Now - t2) < TimeSpan.FromSeconds(0.06)) return;
			int value = e.Value;
			
			raiseProcessEventsCallback();
			
			t2 = DateTime.Now;

			Shader.UnBind();
			GL.ClearColor(0, 0, 0, 0);
			GL.Clear(ClearBufferMask.ColorBufferBit);
			GL.PushAttrib(AttribMask.AllAttribBits);
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Ortho(0, 1.0, 0, 1.0, -1, 1);
			GL.Viewport(Configuration.get().viewPort);
			
			
			
			Util.DrawQuad(background);

		

			GL.Disable(EnableCap.Texture2D);
			GL.Enable(EnableCap.Blend);
			GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
			GL.Begin(BeginMode.Quads);
			// The bar's right edge runs from Indicator.Left toward Indicator.Right in proportion
			// to value over Progresscount.
			float to = Configuration.get().Indicator.Left + (Configuration.get().Indicator.Right - Configuration.get().Indicator.Left) * (value / Configuration.get().Progresscount);
			GL.Color4(Configuration.get().IndicatorColor);

			GL.Vertex2(Configuration.get().Indicator.Left, Configuration.get().Indicator.Top);
			GL.Vertex2(to, Configuration.get().Indicator.Top);
			GL.Vertex2(to, Configuration.get().Indicator.Bottom);
			GL.Vertex2(Configuration.get().Indicator.Left, Configuration.get().Indicator.Bottom);

			GL.End();
			GL.PopMatrix();
			
			raiseSwapBuffersCallback();
			// Restores the attributes saved by PushAttrib, after the swap callback has shown the
			// frame.
			GL.PopAttrib();

			string infostr = String.Format("Loading - {0}% -", 100f * (value / Configuration.get().Progresscount));
			raiseInfoStringCallback(infostr);
		}


		/// <summary>
		/// Unsubscribes from the logger; until then every log write on this thread may redraw the
		/// screen.
		/// </summary>
		public void DoneLoading() {
			Logger.ptl.OnIncreased -= DoTick; 
		}
	}
}
