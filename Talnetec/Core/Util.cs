/*
 * Gathers static OpenGL and general helpers: reading the framebuffer back into bitmaps, a cached
 * extension query, flattening vectors and matrices, loading assemblies and creating types by
 * interface, drawing a full-screen quad, hashing, and small numeric routines. The GL drawing
 * helpers push all attributes and the matrices they change, then pop them afterwards.
 * SupportsExtension reads the driver strings on its first call, so that call needs a current GL
 * context.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.Text;
using OpenTK;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Talnetec.Core
{
	public static class Util
	{
		static TraceSource console = Logger.get("util");
		
		private static bool extensionsLoaded = false;
		private static string glRenderer;
		private static string glVersion;
		private static string glVendor;
		
		public static List<string> GLSupportedExtensions = new List<string>();
		
		public static Bitmap GrabScreenshot()
		{
        	int[] viewport = new int[4];
        	GL.GetInteger(GetPName.Viewport, viewport);
        	// Indices 2 and 3 of the viewport are its width and height; the read still starts at
        	// the window origin 0,0, not at the viewport's x and y.
        	return GrabScreenshot(viewport[2], viewport[3]);
		}
		
		public static Bitmap GrabScreenshot(int width, int height)
		{
        	var screenshot = new Bitmap(width, height);
        	BitmapData data = screenshot.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        	// BGR byte order matches the layout of a 24bpp GDI+ bitmap, so pixels are written
        	// straight into the locked buffer.
        	GL.ReadPixels(0, 0, width, height, OpenTK.Graphics.OpenGL.PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);
        	screenshot.UnlockBits(data);
        
        	// GL returns the bottom row first. Turning 180 degrees and then flipping horizontally
        	// adds up to a vertical flip, which puts the top row first.
        	screenshot.RotateFlip(RotateFlipType.Rotate180FlipX); //Flips the image again
			return screenshot;
		}
		
		public static bool SupportsExtension(string name)
		{
			// The extension list and the version, renderer and vendor strings are fetched once and
			// cached for every later call.
			if (!extensionsLoaded) {
				extensionsLoaded = true;
				GLSupportedExtensions.AddRange(GL.GetString(StringName.Extensions).Split(' '));
				glVersion = GL.GetString(StringName.Version);
				glRenderer = GL.GetString(StringName.Renderer);
				glVendor = GL.GetString(StringName.Vendor);
				GLSupportedExtensions.Sort();
			}
			
			// Patch for ATI 8.35.4 driver not supporting npot textures properly
			if (name == "GL_ARB_texture_non_power_of_two"
				&& glVersion == "2.1.8545 Release"
				&& glRenderer == "Radeon X1600/X1650 Series"
				&& glVendor == "ATI Technologies Inc.")
			{
				console.TraceInformation("non power of two blacklisted for driver: {0} {1} {2}", glVendor, glRenderer, glVersion);
				return false;
			}
			
			return GLSupportedExtensions.Contains(name);
		}
		
		public static float[] Vector4ToArray(Vector4 input)
		{
			return new [] {input.X, input.Y, input.Z, input.W}; 
		}
			
		public static float[] Matrix4ToArray(Matrix4 input)
		{
			// Written column by column, so element 4 is Column1.X; this is the column-major order
			// that OpenGL matrix calls take.
			return new [] {
				input.Column0.X, input.Column0.Y, input.Column0.Z, input.Column0.W, 
				input.Column1.X, input.Column1.Y, input.Column1.Z, input.Column1.W, 
				input.Column2.X, input.Column2.Y, input.Column2.Z, input.Column2.W, 
				input.Column3.X, input.Column3.Y, input.Column3.Z, input.Column3.W 
			};
		}

		public static T GetInstanceByInterface<T>(String file) 
		{
		  Type[] types = LoadAssembly(file).GetTypes();
		  foreach (Type type in types)
		  {
			// GetInterfaces includes inherited interfaces, so the first type in assembly order
			// that implements T in any way is created with its parameterless constructor.
			Type[] ifaces = type.GetInterfaces () ;
			foreach(Type iface in ifaces) 
			{
			  if (iface == typeof(T))
			  {
				return (T)Activator.CreateInstance(type);
			  }
			}
		  }
			
		  console.TraceEvent(TraceEventType.Warning, 0, "instance type not found ["+file+"]");
		  return default(T);
		}

		public static Assembly LoadAssembly(string filename)
		{
			Assembly a = null;
			// Looks for a symbols file next to the assembly under Kak.DemoDir: "fx/a.dll" becomes
			// DemoDir + "fx/a.pdb".
			string spath = Path.ChangeExtension(Kak.DemoDir + filename, "pdb");
			if (File.Exists(spath))
			{
				Debug.WriteLine("Manually Loading pdb " + spath);
				a = Assembly.Load(Kak.LoadBytes(filename), File.ReadAllBytes(spath));
				Kak.LoadedFiles[filename] = Kak.DemoDir + filename;
			} else {
				a = Assembly.Load(Kak.LoadBytes(filename));
			}
			return a;
		}

		public static void GLStringMarker(String text) 
		{
			if (SupportsExtension("GL_GREMEDY_string_marker"))
			{
				// The text is copied into unmanaged ANSI memory for the marker call and freed
				// right after that call returns.
				IntPtr ip = Marshal.StringToHGlobalAnsi(text);
				GL.Gremedy.StringMarker(text.Length, ip);
				Marshal.FreeHGlobal(ip);
			}
		}
		
		public static void DrawQuad(Texture t)
		{
			GL.PushAttrib(AttribMask.AllAttribBits);
			
			GL.Enable(EnableCap.Texture2D);
			
			// We need an orthographic projection to be able to draw a full screen quad in NDC
			GL.MatrixMode(MatrixMode.Projection);
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();
			GL.LoadIdentity();
			// Applied to the modelview matrix, which was just reset, so -1..1 in x and y spans the
			// whole viewport.
			GL.Ortho(-1.0, 1.0, -1.0, 1.0, 0.0, 4.0);
			
			t.Bind(0);
			
			GL.Begin(BeginMode.Quads);
				GL.TexCoord2(0, 0);
				GL.Vertex2(-1, -1);
				GL.TexCoord2(1, 0);
				GL.Vertex2(1, -1);
				GL.TexCoord2(1, 1);
				GL.Vertex2(1, 1);
				GL.TexCoord2(0, 1);
				GL.Vertex2(-1, 1);
			GL.End();
			
			GL.MatrixMode(MatrixMode.Projection);
			GL.PopMatrix();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PopMatrix();
			
			GL.PopAttrib();
		}

		public static string CalculateSHA1(string text, Encoding enc)
		{
			byte[] buffer = enc.GetBytes(text);
			SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider();
			// BitConverter gives "AB-CD-...", and removing the dashes leaves 40 uppercase hex
			// digits.
			string hash = BitConverter.ToString(cryptoTransformSHA1.ComputeHash(buffer)).Replace("-", "");
			
			return hash;
		}

		public static string MD5(String input)
		{
			// Hashes the UTF-8 bytes and returns 32 uppercase hex digits.
			byte[] hash = (new MD5CryptoServiceProvider()).ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));

			return BitConverter.ToString(hash).Replace("-", "");
		}

		public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
		{
			T result = value;
			// Max is checked first and min second, so when min is above max the result is min.
			// Clamp(5, 0, 3) gives 3 and Clamp(-1, 0, 3) gives 0.
			if (value.CompareTo(max) > 0)
				result = max;
			if (value.CompareTo(min) < 0)
				result = min;
			return result;
		}
		
		public static bool Overlap(float s, float e, float s1, float e1)
		{
			// Treats the ranges as half-open, [s,e) and [s1,e1). The ranges 0..2 and 2..3 give
			// false because touching ends do not count; 1..3 and 2..4 give true through the second
			// test.
			return (s >= s1 && s < e1) || (s < s1 && s1 < e);
		}
		
		public static int MakePow2(int v)
		{
			// Rounds up to a power of two: for 100, log2 is about 6.64, the ceiling is 7 and the
			// result is 128.
			return (int)Math.Pow(2, Math.Ceiling(Math.Log(v, 2.0)));
		}
		
		public static bool isPow2(int v)
		{
			return v == Util.MakePow2(v);
		}
		
		public static bool isPow2(Size s)
		{
			return Util.isPow2(s.Width) && Util.isPow2(s.Height);
		}
		
		public static bool MakePowerOf2(ref Size s)
		{
			// Returns false and leaves s alone when both sides are already powers of two;
			// otherwise rounds both up, so 300x256 becomes 512x256.
			if (Util.isPow2(s)) {
				return false;
			}
			s.Width = Util.MakePow2(s.Width);
			s.Height = Util.MakePow2(s.Height);
			
			return true;
		}
		
		public static void RenderEffectToFBO(Effect eff, float time, TextureFramebuffer previewFBO)
		{
			int prevFBO;
			// The bound framebuffer id is saved so that exactly this framebuffer is bound again at
			// the end.
			GL.GetInteger(GetPName.FramebufferBinding, out prevFBO);
			previewFBO.BindFBO();
			GL.PushAttrib(AttribMask.AllAttribBits);
	
			GL.Viewport(0, 0, previewFBO.Width, previewFBO.Height);
			// Clears to mid-grey so the preview shows where the effect draws nothing, then sets
			// the clear color back to zero.
			GL.ClearColor(0.5f, 0.5f, 0.5f, 0.5f);
			GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
			GL.ClearColor(0, 0, 0, 0);

			// Timer is set before Update and Draw, so both see the requested time.
			eff.SetParam("Timer", time);
			eff.Update();
			eff.Draw();
			
			GL.PopAttrib();
			GL.Ext.BindFramebuffer(FramebufferTarget.Framebuffer, prevFBO);
		}


		public static Bitmap GetPreview(Texture texture, int w, int h)
		{
			GL.PushAttrib(AttribMask.AllAttribBits);
			
			// Draws into whatever framebuffer is bound, over a w by h region, clearing its color
			// buffer first.
			GL.Viewport(0, 0, w, h);
			GL.MatrixMode(MatrixMode.Projection);
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Ortho(-1.0, 1.0, -1.0, 1.0, 0.0, 4.0);
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PushMatrix();
			GL.LoadIdentity();
			GL.Clear(ClearBufferMask.ColorBufferBit);

			texture.Bind(0);
			GL.Enable(EnableCap.Texture2D);
			GL.Enable(EnableCap.Blend);
			Texture.BlendMode(BlendType.Blend);
			GL.Color4(1.0f, 1.0f, 1.0f, 1.0f);
			GL.Begin(BeginMode.Quads);
				// Texture rows are flipped, with t=1 at the bottom, so the bottom-up ReadPixels
				// result comes out upright in the top-down bitmap.
				GL.TexCoord2(0.0f, 1.0f); 
				GL.Vertex2( -1, -1);
				GL.TexCoord2(1.0f, 1.0f); 
				GL.Vertex2( 1, -1);
				GL.TexCoord2(1.0f, 0.0f); 
				GL.Vertex2( 1, 1);
				GL.TexCoord2(0.0f, 0.0f); 
				GL.Vertex2( -1, 1);
			GL.End();
			GL.Flush();
			GL.Flush();
			GL.Flush();
	
			GL.MatrixMode(MatrixMode.Projection);
			GL.PopMatrix();
			GL.MatrixMode(MatrixMode.Modelview);
			GL.PopMatrix();
	
			Bitmap preview = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			BitmapData data = preview.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// BGRA byte order matches the memory layout of a 32bpp ARGB GDI+ bitmap.
			GL.ReadPixels(0, 0, w, h, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, data.Scan0);
			preview.UnlockBits(data);
			
			GL.PopAttrib();
			return preview;
		}
	}
}
