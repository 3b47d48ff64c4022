/*
 * Loads an image file into an OpenGL texture through the Texture base class and reloads it when
 * the file changes on disk. Setting Filename points a FileSystemWatcher at the file's folder under
 * Kak.DemoDir. fw_Changed only raises the reload flag, and the actual Load happens inside the next
 * bind.
 */
using System;
using System.IO;
using System.Drawing.Imaging;
using System.Drawing;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core;
using System.Linq;
using System.Windows.Forms;

namespace Talnetec.Core {
public class TextureFile : Texture {
	string filename;
	
	public string Filename {
		get {
			return filename;
		}
		// Handlers are attached only while the watcher is not yet raising events, so setting
		// Filename again moves the watched folder without subscribing twice. A missing folder
		// leaves the file unwatched.
		set {
			string folder = Kak.DemoDir + Path.GetDirectoryName(value);
			if (Directory.Exists(folder)) {
				watcher.Path = Kak.DemoDir + Path.GetDirectoryName(value);
				if (!watcher.EnableRaisingEvents) {
					watcher.Changed += fw_Changed;
					watcher.Created += fw_Changed;
					watcher.Renamed += fw_Changed;
					watcher.NotifyFilter |= NotifyFilters.LastWrite;
					watcher.EnableRaisingEvents = true;
				}
			}
			filename = value;
		}
	}
	
	public bool reload = false;
	FileSystemWatcher watcher = new FileSystemWatcher();
	
	/// <summary>
	/// Matches by file name only, ignoring the directory. The five-second sleep blocks the
	/// watcher's callback before the flag is set.
	/// </summary>
	public void fw_Changed (object sender, FileSystemEventArgs e) {
		string name = Path.GetFileName(e.FullPath);
		string me = Path.GetFileName(Filename);
		if (name == me) {
			System.Threading.Thread.Sleep(5000);
			Core.console.TraceInformation("---- RELOAD {0} {1} ----", e.Name, e.ChangeType);
			reload = true;
		} else {
			Core.console.TraceInformation("---- NOTRELOAD {0} {1} ----", e.Name, e.ChangeType);
		}
	}
	
	[Parameter]
	public bool GenerateMipRO {
		get {
			return generateMip;
		}
	}
	
	bool generateMip = false;
		
	bool haveNPOT = false;

	public TextureFile(string filename) {
		Filename = filename;
	}
	
	public TextureFile(string filename, bool generateMip) {
		Filename = filename;
		this.generateMip = generateMip;
	}
	
	public TextureFile() {}


	/// <summary>
	/// The flag is cleared only after Load returns, so a reload that throws leaves it set and is
	/// retried on the next bind.
	/// </summary>
	protected override void bind() {
		if (reload) {
			Load();
			reload = false;
		}
		base.bind();
	}

	public override void Load() {
		console.TraceInformation("loading textuur");
		haveNPOT = Util.SupportsExtension("GL_ARB_texture_non_power_of_two");			
		// During a reload the existing id is reused and base.bind is called directly, because the
		// overridden bind would still see reload as true and re-enter Load.
		if (!reload)
		{
			generateId();
			bind();
		}
		else
		{
			base.bind();
		}
		if (!Kak.Exists(Filename))
			throw new Error("File [" + Filename + "] does not exist!");
		
		try {
			bitmap = new Bitmap(Kak.Open(Filename));
			// Rotate180FlipX equals a vertical flip, so the top image row ends up last, in
			// OpenGL's bottom-up row order.
			bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);
		} catch (System.TypeInitializationException ex) {
			console.TraceInformation("If you are using osx : install xfree from either the developer dvd or download it somewhere, blame those mono guy's for not using native routines");
			throw ex;
		}
		
		if (!haveNPOT && !Util.isPow2(bitmap.Size))
		{
			Size s = bitmap.Size;
			Util.MakePowerOf2(ref s);
			
			console.TraceInformation("Resizing {0} : {1} to {2}",Filename,bitmap.Size,s);

			Bitmap img = new Bitmap(bitmap,s);
	
			bitmap.Dispose();
			bitmap = img;
		}

		Width = bitmap.Width;
		Height = bitmap.Height;
		
		// GenerateMipmap is set before the upload so the mip levels are built from the image being
		// uploaded.
		if (generateMip) {
			console.TraceInformation("Generating mipmaps for {0}", this);
			GL.TexParameter(textureTarget, TextureParameterName.GenerateMipmap, 1);
			minFilter = TextureMinFilter.LinearMipmapLinear;
		}
		
		UploadBitmapToOpengl(true);
		setFilter();
	}
}}
