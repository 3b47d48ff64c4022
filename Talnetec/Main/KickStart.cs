/*
 * Entry point and main window of the show. Main sets the invariant culture, reads
 * configuration.xml, lets launcher DLLs adjust the configuration, applies command-line options,
 * then runs the KickStart window. OnLoad hands off to LoadingScreen, which loads textures, the
 * background image and the script. During that time every write to the Core's log calls
 * DrawProgressIndicator, which redraws a progress bar on the loading thread. Once the music
 * starts, the seek and editor keys are attached. Each render frame then draws the effects at
 * the music position and drives the editor once it exists, hidden too, so that a Hide reaches
 * the display.
 */
using Talnetec.Core;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Reflection;
using System.IO;
using Talnetec.Core.Log;
using Talnetec.Editor;


namespace Talnetec.Main
{
	using Configuration = Talnetec.Core.Configuration;
	using Logger = Talnetec.Core.Log.Logger;
	using Console = System.Console;

	public class KickStart : GameWindow
	{	
		/// <summary>
		/// Thread that runs LoadingScreen and owns the GL context; DrawProgressIndicator draws only
		/// when called on it.
		/// </summary>
		Thread mainThread;
		
		public TextureFile Background;
		
    	/// <summary>
    	/// Number of logger writes seen on the loading thread; the bar fills as Progress divided by
    	/// Configuration.Progresscount.
    	/// </summary>
    	public float Progress=0;

    	private Talnetec.Editor.Editor editor;
		public bool loadingFinished = false;
		
		public KickStart(int width, int height) : base(width, height)
		{
            Console.WriteLine ("Loading GameWindow");
            Core.Core.KeyboardDevice = this.Keyboard; //XXX HACKALERT creates dependency on gameThread

			// When a device and resolution are configured, the display mode is changed before
			// going fullscreen; otherwise only the window state changes.
			if(Configuration.get().FullScreen)
			{
				if(Configuration.get().Device != null && Configuration.get().Resolution != null)
				{
					Configuration.get().Device.ChangeResolution(Configuration.get().Resolution);
					this.WindowState = WindowState.Fullscreen;
				}
				else
					this.WindowState = WindowState.Fullscreen;				
				                                                          
			}
			else
				this.WindowState = WindowState.Normal;
		}

        protected override void OnResize(EventArgs e)
        {
            Console.WriteLine("got onresizeevent on video :" + e);
            // The height is derived from the width to keep the configured aspect. For example,
            // width 1280 with aspect 1.6 gives 800, and in a 1024-high window YPosition = (1024 -
            // 800) / 2 = 112, centring the picture vertically. If the derived height exceeds the
            // window height, YPosition goes negative and the viewport extends past the top and
            // bottom.
            int heightz = (int) Math.Round((Double) (Width /Configuration.get().AspectRatio));
            Configuration.get().viewPort.Y = (Height - heightz)/2;
            Console.WriteLine("after ratio correction :{0}x{1} xpos {2}", Width, heightz, Configuration.get().viewPort.Y);
			Configuration.get().ResizeEventHandler(this, Width, heightz);
            GL.Viewport(Configuration.get().viewPort);
        }

        /// <summary>
        /// Time of the last progress redraw, used to throttle DrawProgressIndicator.
        /// </summary>
        public DateTime t2 = DateTime.Now;

		/// <summary>
		/// Draws the directly to the screen.
		/// </summary>
		/// <remarks>
		/// we need this to draw, because unlike in a wel behaved animation, we cannot call Render,
		/// because it gets clogged up with the exact loading thatwe are trying to show the progress of. 
		/// </remarks>
    	public void DrawProgressIndicator(object sender, EventArgs e)
    	{

    		//don't draw on content threads.
    		if(mainThread != Thread.CurrentThread)
    			return;
			
    		// LoadingScreen runs inside OnLoad, before the window's own loop pumps events, so this
    		// keeps keys such as Escape and Alt+Enter handled during loading.
    		this.ProcessEvents();
    		
    		// don't draw too frequently
    		if(DateTime.Now - t2 > TimeSpan.FromSeconds(0.06))
    		{
    			t2 = DateTime.Now;
				//clean up between calls (some stuff got loaded, could be bound).
				Shader.UnBind();
				
    			//Flag all Attributes for pushing to stack, because we don't know or want to know what settings have been set already, maybe even by a prior function call/iteration.
    			GL.PushAttrib(AttribMask.AllAttribBits);
    			// Attributes and both matrices are pushed so that the loading code's GL
    			// state is restored after the bar is drawn.
    			GL.MatrixMode(MatrixMode.Modelview);
    			GL.PushMatrix(); 
   			
    			//Make sure the viewport is proper
    			GL.Viewport(Configuration.get().viewPort);
    			
    			//clear screen for new drawing
    			GL.Clear(ClearBufferMask.ColorBufferBit);
    			
    			// Identity projection and modelview make drawing coordinates normalised device
    			// coordinates from -1 to 1.
    			GL.MatrixMode(MatrixMode.Projection);
    			GL.PushMatrix();
    			GL.LoadIdentity();
    			
    			GL.MatrixMode(MatrixMode.Modelview);
    			GL.LoadIdentity();
    			GL.LoadIdentity();
    			
    			//texture stuff 
				Background.Bind(0);
    			GL.Enable(EnableCap.Texture2D);
    			
    				//put background in place
    				GL.Translate(-1.0f,-1.0f,0.0f);
    				// Translate then scale maps the unit square 0..1 onto -1..1, so the background
    				// quad fills the whole viewport.
    				GL.Scale(2.0f,2.0f,1.0f);
    				
    				//draw it
    				GL.Begin(BeginMode.Quads);
    					GL.TexCoord2(0,0); GL.Vertex2(0, 0);
    					GL.TexCoord2(1,0); GL.Vertex2(1, 0);
    					GL.TexCoord2(1,1); GL.Vertex2(1, 1);
    					GL.TexCoord2(0,1); GL.Vertex2(0, 1);
    				GL.End();
    				
    			GL.Disable(EnableCap.Texture2D);
    			
    			GL.Enable(EnableCap.Blend);
    			GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
    			
    			//Set Progress Indicator
    			GL.Begin(BeginMode.Quads);
					// The modelview still holds the translate and scale, so the indicator
					// coordinates are in the same 0..1 space as the background. Example: left 0.1,
					// right 0.9, Progress 50 of 200 gives a right edge at 0.1 + 0.8 * 0.25 = 0.3.
					float i = Configuration.get().Indicator.Left + 
						(Configuration.get().Indicator.Right - Configuration.get().Indicator.Left)*
						(((float) Progress)/Configuration.get().Progresscount);
					GL.Color4(Configuration.get().IndicatorColor);
					
					GL.Vertex2(Configuration.get().Indicator.Left,Configuration.get().Indicator.Top);					
					GL.Vertex2(i,Configuration.get().Indicator.Top);
					GL.Vertex2(i,Configuration.get().Indicator.Bottom);
					GL.Vertex2(Configuration.get().Indicator.Left,Configuration.get().Indicator.Bottom);
    			GL.End();
    			
    			GL.PopMatrix();
    			GL.MatrixMode(MatrixMode.Projection);
    			GL.PopMatrix();

                //Finish
    			this.SwapBuffers();
    			// Popped after SwapBuffers, restoring blending, texturing and colour for the
    			// loading code.
    			GL.PopAttrib();
    			
    			// The percentage goes past 100 when more writes occur than Progresscount.
    			this.Title=string.Format("Loading - {0}% -", 100.0f*((float) Progress)/Configuration.get().Progresscount);
    			    			
    		}
    		// Counted on every loading-thread call, including those skipped by the 60 ms throttle.
    		Progress++;
    	}

		void die(object sender, KeyboardKeyEventArgs e)
		{
			switch(e.Key)
			{
				case Key.Escape:
					this.Exit();
					break;
			}
		}
		
		/// <summary>
		/// Left/Right seek 1 second back/forward and Up/Down 10 seconds. E creates the editor on
		/// first use, then toggles its visibility.
		/// </summary>
		void seek(object sender, KeyboardKeyEventArgs e)
		{
			switch(e.Key)
			{
				case Key.Left:
					Core.Core.Music.Pos += TimeSpan.FromSeconds(-1);
					break;
				case Key.Right:
					Core.Core.Music.Pos += TimeSpan.FromSeconds(1);
					break;
				case Key.Up:
					Core.Core.Music.Pos += TimeSpan.FromSeconds(-10);
					break;
				case Key.Down:
					Core.Core.Music.Pos += TimeSpan.FromSeconds(10);
					break;
				case Key.E:
					if(editor==null){
						editor = new Editor.Editor(this);
					}
					
					if(editor.Visible)
						editor.Hide();
					else
						editor.Show(); 
					break;				
			}
		}
		
		void toggleWidget(object sender, KeyboardKeyEventArgs e){

		}
		
		List<string> DirSearch(string sDir, string sPat) 
		{
			List<string> contents = new List<string>();
			
		    string[] files;
			
		    files = Directory.GetFiles(sDir, sPat);
		    foreach (string f in files) {
		    	contents.Add(f);
		    }
			
		    string[] dirs = Directory.GetDirectories(sDir);
		    foreach (string d in dirs)
		    	contents.AddRange(DirSearch(d, sPat));

		    return contents;
		} 

		
		public void LoadTextures(string path){
			foreach (string f in Directory.GetFiles(Kak.DemoDir+Path.GetDirectoryName(path), Path.GetFileName(path)) )
			{
				var tmp = Path.GetFileNameWithoutExtension(f);
				TextureManager.LoadTexture(tmp ,Path.GetDirectoryName(path)+Path.DirectorySeparatorChar+Path.GetFileName(f));
			}
		}
         
		protected override void OnRenderFrame(FrameEventArgs e)
    	{
    		Core.Core.EffectManager.Draw(Core.Core.Music.Pos);
    		this.SwapBuffers();
    		
    		if( editor!=null)
    				editor.ProcessEvents(RenderFrequency);
    		
    		this.Title = string.Format ("Seconds: {0,-20}Time: {1,-20}FPS:{2}"
    		                            , Core.Core.Music.Pos.TotalSeconds
    		                            , Core.Core.Music.Pos
    		                            ,(int) RenderFrequency
    		                            );
    		                            
    	}

		private void fullscreenToggler(object sender, KeyboardKeyEventArgs e)
		{

			// Runs on every key-down and reads the live key state, so the toggle fires whenever
			// Alt and Enter are both held.
			if((Keyboard[Key.AltLeft]||Keyboard[Key.AltRight]) && Keyboard[Key.Enter])
			{
				if(this.WindowState == WindowState.Fullscreen)
				{
					// The resolution is restored only when the configured device could have
					// changed it.
					if(Configuration.get().Device != null && Configuration.get().Resolution != null)
						Configuration.get().Device.RestoreResolution();
					this.WindowState = WindowState.Normal; 
				}else{
					if(Configuration.get().Device != null && Configuration.get().Resolution != null)
						Configuration.get().Device.ChangeResolution(Configuration.get().Resolution);
					this.WindowState = WindowState.Fullscreen;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			try{
				base.OnLoad(e);
				
				this.Title = "Get ready for the launch!";
				
				LoadingScreen();
			}
			catch(Exception x)
			{
				// Any loading failure is rethrown as a Core Error carrying only the original
				// message.
				throw new Talnetec.Core.Error(x.Message);
			}
		}

		protected override void OnUnload(EventArgs e)
		{
            TextureManager.DestroyAllTextures();
			if(editor != null){
				editor.Dispose();
				editor =null;
			}
			base.OnUnload(e);
		}

		public void LoadingScreen()
		{
			foreach (string f in Configuration.get().TexturesLoadPath)
			{
				LoadTextures(f);
			}

			// The background is loaded synchronously, on this thread, because DrawProgressIndicator
			// binds it on its first redraw.
			Background = new TextureFile();
            Background.Filename = Configuration.get().LoadingImage;
			Background.Load();
			
			// Must be set before the logger hook is installed, or the thread check would reject
			// every call.
			mainThread = Thread.CurrentThread;
			
            Talnetec.Core.Logger.ptl.OnIncreased += this.DrawProgressIndicator;
			Logger.GetLogger("default").Write("installed drapbrogressindicator");
    		
    		//die unless things happen
            this.Keyboard.KeyDown += this.die;
            this.Keyboard.KeyDown += this.fullscreenToggler;

            Script s = new Script();
			s.LoadXml("script.xml");

			Core.Core.Music.Pause = false;

            // Unhooked once the music is playing, so later logging no longer draws the loading
            // screen.
            Talnetec.Core.Logger.ptl.OnIncreased -= this.DrawProgressIndicator; 
			
			//other game keys
         	this.Keyboard.KeyDown += this.seek;
            this.Keyboard.KeyDown += this.toggleWidget; 
			
			//utility key for launcher
			Configuration.UpdateLinesPrinted((int)this.Progress);
            Console.WriteLine("line written: "+ Progress);
		}

		/// <summary>
		/// An empty filename searches the working directory for launcher DLLs; otherwise only the
		/// named file is used. An Error is thrown if a DLL fails to load or has no
		/// IConfigurationProvider type.
		/// </summary>
		public static void GetConfig(string filename){

            //search paths for configuration launchers
            // assumption! dlls are in the path 
            // try to load all launcher dlls
            string[] pilehash = Directory.GetFiles(".", "Talnetec.Launcher.*.dll");

            if (filename != "")
                pilehash = new string[] { Kak.DemoDir + filename };
            foreach (string fxs in pilehash)
            {
                //attempt to load dll
                Console.WriteLine("attempting to load:" + fxs);
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(fxs);
                }
                catch (Exception)
                {
                    throw new Talnetec.Core.Error("dll not found : " + fxs);
                }

                Type[] assemblyTypes = assembly.GetTypes();
                IConfigurationProvider usethisone = null;
                foreach (Type launcher in assemblyTypes)
                {
                    // is this type also a launcher?
                    if (null != launcher.GetInterface("Talnetec.Core.IConfigurationProvider"))
                    {
                        // If several types implement the interface, only the last one found is
                        // used.
                        usethisone = (IConfigurationProvider)Activator.CreateInstance(launcher);
                    }
                }
                if (usethisone == null)
                    throw new Talnetec.Core.Error("dll from launcher does not contain a launcher thingy " + fxs);

                usethisone.SetConfiguration();
            }
		}
	
		[STAThread]
		public static void Main(string[] arguments)
		{
            // Number parsing and formatting on this thread then don't depend on the system locale.
            Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
            Thread.CurrentThread.Name = "MainThread";
			//load configuration
			// The demo folder holds configuration.xml, so -d/--data is taken before it is read.
			for (int i = 0; i + 1 < arguments.Length; i++)
				if (arguments[i] == "-d" || arguments[i] == "--data") Kak.DemoDir = arguments[i + 1];
			Configuration.Load();

            // Launchers run after the configuration file is read and before the command-line
            // options, which override both.
            GetConfig(Configuration.get().Launcher);
			//parameters need to overwrite configfile settings
            for (int i = 0; i < arguments.Length; i++){
                switch (arguments[i]){ //hardcodz
					case "-f":
					case "--fullscreen":
						Configuration.get().FullScreen = arguments[i+1] =="true";
						i++;
						break;
					case "-d":
					case "--data":
						Kak.DemoDir = arguments[i+1];
						i++;
						break;
					default:
						throw new Talnetec.Core.Error("unknown command line option :"+arguments[i]);     
                }
            }
			
			Core.Core.Init();
			using (KickStart kick = new KickStart(Configuration.get().viewPort.Width, Configuration.get().viewPort.Height))
			{
				//is it usefull to start anything else but this after launching?
				kick.Run();
			}
			// Runs after the window has closed and Run has returned.
			Core.Core.Music.Stop();

		}
	}
}
