/*
 * Keeps a static registry of textures keyed by name on top of the Manager base. It creates file,
 * DDS, framebuffer and text textures on request, and returns the existing entry when a name is
 * already registered. A separate settings map holds wrap and filter modes per name, and
 * ApplySettings copies them onto textures that are loaded at the time it runs. A 1-based cursor
 * steps through the registry to choose SelectedTexture, and ToXml writes out the entries that were
 * not generated.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Diagnostics;
using System.Collections.Generic;
using System.Text;

namespace Talnetec.Core
{
	public class TextureManager : Manager<Texture>
	{
		public static TraceSource console = Logger.get("texture manager");

		public struct TextureSettings
		{
			public TextureWrapMode ClampS;
			public TextureWrapMode ClampT;
			public TextureMinFilter MinFilter;
			public TextureMagFilter MagFilter;
		}

		public static Dictionary<string, TextureSettings> SettingsMap
		{
			get { return settingsMap; }
		}

		/// <summary>
		/// Keyed by texture name; an entry only takes effect on a call to ApplySettings made while
		/// that name is registered.
		/// </summary>
		private static Dictionary<string, TextureSettings> settingsMap = new Dictionary<string, TextureSettings>();

		public static Texture LoadTexture(string fileName)
		{
			return LoadTexture(fileName, fileName);
		}

		public static Texture LoadTexture(string name, string filename)
		{
			return LoadTexture(name, filename, true);
		}

		public static Texture LoadTexture(string name, string filename, bool generateMip)
		{
			return LoadTexture(name, filename, generateMip, true);
		}

		public static Texture LoadTexture(string name, string filename, bool generateMip, bool instant)
		{
			// An existing name wins: the stored texture is returned, and the filename, mip and
			// instant arguments are ignored.
			if (ContainsKey(name)) {
				return Get(name);
			} 
			Texture texture;
			// The extension check ignores case, so "sky.DDS" also takes the DDS path, and
			// generateMip is not passed on there.
			if (filename.ToLower().EndsWith(".dds")) {
				texture = new TextureFileDDS(filename);
			} else {
				texture = new TextureFile(filename, generateMip);
			}
			texture.Key = name;
			if (instant) {
				Add(name, texture);
			} else {
				Add(name, texture);
			}
			return texture;
		}

		public static void ApplySettings()
		{
			// Override user set texture wrap and filtering modes
			foreach(KeyValuePair<string, TextureSettings> m in settingsMap) {
				if (ContainsKey(m.Key)) {
					Texture texture = Manager<Texture>.Get(m.Key);
					texture.ClampS = m.Value.ClampS;
					texture.ClampT = m.Value.ClampT;
					texture.MinFilter = m.Value.MinFilter;
					texture.MagFilter = m.Value.MagFilter;
				}
			}
		}

		/// <summary>
		/// Shared by unnamed framebuffers and text textures, so their suffixes interleave: after
		/// one text texture ("GENERATED_text_0"), the next unnamed framebuffer gets
		/// "GENERATED_fbo_Untitled_1".
		/// </summary>
		private static int untitledCounter = 0;

		public static TextureFramebuffer NewTextureFramebuffer(int width, int height)
		{
			string name = "Untitled_" + untitledCounter++;
			return NewTextureFramebuffer(width, height, name);
		}

		public static TextureFramebuffer NewTextureFramebuffer(int width, int height, string name)
		{
			TextureFramebuffer texture = new TextureFramebufferColor();
			texture.Size(width, height);
			// The GENERATED prefix keeps this texture out of the ToXml output.
			texture.Key = "GENERATED_fbo_" + name;
			Add(texture.Key, texture);
			return texture;
		}

		public static TextureText NewTextureText(string text)
		{
			TextureText texture = new TextureText(text);
			texture.Key = "GENERATED_text_" + untitledCounter++;
			Add(texture.Key, texture);
			return texture;
		}

		/// <summary>
		/// The 1-based position of SelectedTexture in the registry's enumeration order; it is 0
		/// until the first step.
		/// </summary>
		private static int selectedIndex;

		public static Texture SelectedTexture;
		
		private static int Count()
		{
			return _data.Count;
		}

		public static void SelectNext()
		{
			// Wraps from the last entry to the first: with 3 textures, index 3 becomes 1. On an
			// empty registry it becomes 1 and Select finds nothing.
			if (selectedIndex + 1 > Count()) {
				selectedIndex = 1;
			} else {
				selectedIndex += 1;	
			}
			Select(selectedIndex);
		}

		public static void SelectPrev()
		{
			// Wraps from the first entry, or from the starting 0, to the last: with 3 textures,
			// index 1 becomes 3.
			if (selectedIndex - 1 < 1) {
				selectedIndex = Count();
			} else {
				selectedIndex -= 1;	
			}
			Select(selectedIndex);
		}

		public static void Select(int j)
		{
			int i = 0;
			// Walks the whole registry counting from 1. If j is 0 or past the end, no entry
			// matches and the previous SelectedTexture stays.
			foreach(System.Collections.DictionaryEntry e in (System.Collections.IDictionary)_data) {
				i += 1;
				if (i == j) {
					SelectedTexture = (Texture)e.Value;
				}
			}
			if (SelectedTexture != null) {
				console.TraceInformation("Selected [{0}]", SelectedTexture);
			}
		}

		public static void DestroyAllTextures()
		{
			// Destroys each texture during the loop, then swaps in a new dictionary instead of
			// removing keys while enumerating.
			foreach (String name in _data.Keys) {
				_data[name].Destroy();
			}
			_data = new Dictionary<string, Texture>();
		}

		public static string ToXml() {
			System.Text.StringBuilder sb = new System.Text.StringBuilder ();
			sb.AppendLine ("<textures>");
			foreach (KeyValuePair<string, Texture> m in _data) {
				// Generated framebuffer and text textures are skipped. The name attributes come
				// from the texture's ToString, not from the registry key.
				if (!m.Key.StartsWith("GENERATED")) {
					// Only color and depth framebuffers get a texture element with size and
					// target; every entry that is written gets a settings element.
					if (m.Value is TextureFramebufferColor) {
						sb.AppendFormat ("<texture name=\"{0}\" width=\"{1}\" height=\"{2}\" target=\"color\" />", m.Value, m.Value.Width, m.Value.Height);
						sb.AppendLine ();
					} else if (m.Value is TextureFramebufferDepth) {
						sb.AppendFormat ("<texture name=\"{0}\" width=\"{1}\" height=\"{2}\" target=\"depth\" />", m.Value, m.Value.Width, m.Value.Height);
						sb.AppendLine ();
					}
					sb.AppendFormat ("<settings texture=\"{0}\" clamps=\"{1}\" clampt=\"{2}\" mag=\"{3}\" min=\"{4}\" />", m.Value, m.Value.ClampS, m.Value.ClampT, m.Value.MagFilter, m.Value.MinFilter);
					sb.AppendLine ();
				}
			}
			sb.AppendLine ("</textures>");
			return sb.ToString ();
		}
	}
}
