/*
 * Static hub that startup code fills once. Init records the calling thread as the main thread,
 * loads every .ttf file found under the fonts folder into a private font collection, and creates
 * the music player and effect manager. InitAfterGLContextCreation registers the configured loading
 * image as the "default" texture. LoadScript registers textures from the configured path patterns
 * before it parses a script file.
 */
using System;
using System.IO;
using OpenTK.Graphics.OpenGL;

using PixelFormat = OpenTK.Graphics.OpenGL.PixelFormat;

using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;

using System.Diagnostics;
using System.Drawing.Text;
using System.Runtime.InteropServices;

using OpenTK;
using OpenTK.Input;

namespace Talnetec.Core
{
	/// <summary>
	/// Access to all common functionality needed to generate 2d visuals.
	/// </summary>
	public sealed class Core
	{
		public static EffectManager EffectManager;
		public static KeyboardDevice KeyboardDevice;
		public static Music Music;
		public static PrivateFontCollection Fonts;
		public static Thread MainThread;
		
		private Core()
		{
		}


		public static void Init(){
			MainThread = Thread.CurrentThread;
			Fonts = new PrivateFontCollection();
			string bgpath = "fonts";
			string[] filenames = Kak.GetFiles(bgpath,"*.ttf");
			foreach(string filename in filenames){
				console.TraceInformation("loading font from: " + filename);
				byte[] data = Kak.LoadBytes(filename);
				// AddMemoryFont takes a pointer and a length, so each font's bytes are first
				// copied into an unmanaged buffer of the same size.
				IntPtr dataptr = Marshal.AllocCoTaskMem(data.Length);
            	Marshal.Copy(data, 0, dataptr, data.Length);
            	Fonts.AddMemoryFont(dataptr, data.Length);
            	// Fonts reads the font from this memory for as long as it lives, so it is not freed.
			}
			Music = new Music();
			Music.Volume = Configuration.get().Volume;
			EffectManager = new EffectManager();
		}

		public static void InitAfterGLContextCreation()
		{
				TextureFile bg = new TextureFile(Configuration.get().LoadingImage);
			    Manager<Texture>.Add("default", bg);
		}


		public static Script LoadScript(string scriptfilename){
			Script cs = new Script();
			foreach(string tmpstr in Configuration.get().TexturesLoadPath){
				//filename might contain '*'
				string[] filenames = Kak.GetFiles(Path.GetDirectoryName(tmpstr), Path.GetFileName(tmpstr));
				foreach(string ffname in filenames){
					string actualName = Path.GetDirectoryName(tmpstr) + Path.DirectorySeparatorChar +  Path.GetFileName(ffname);
					TextureManager.LoadTexture(Path.GetFileNameWithoutExtension(ffname), 
						actualName);
				}
			}

			// Textures are registered before the script XML is read, and ApplySettings runs only
			// after both steps.
			cs.LoadXml(scriptfilename);
			TextureManager.ApplySettings();
			return cs;
		}

		public static TraceSource console = Logger.get("core");
		
	}
}
