/*
 * Loads a demo's XML script into the shared effect, shader, texture and spline registries and
 * writes them back out as XML. LoadXml reads a file and hands each child of a <script> element to
 * load, which dispatches by element name. Shaders are built at once, effects are created and
 * tagged with the file's base name as their page, includes recurse into LoadXml, and textures,
 * modules and splines go to their managers. SaveScripts writes each effect page to its own file,
 * then a main file holding splines, textures and an include list of those pages, so loading the
 * main file brings the pages back in.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.CodeDom.Compiler;
using Microsoft.CSharp;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core
{
	public sealed class Script 
	{
		/// <summary>
		/// Taken from Core.EffectManager at construction; every loaded effect and module goes here.
		/// </summary>
		private EffectManager _effectManager;
		private TraceSource _console;


		//! ctor
		public Script()
		{
			_console = Logger.get("script");

			_effectManager= Core.EffectManager;
		}
		#region XML parser methods


		//!
		//! \brief Loads a script from an XML file
		//! \param filename the file to load
		//!
		public void LoadXml(string filename)
		{
			// DTDs are ignored and external references go through KakXmlResolver.
			XmlDocument doc = new XmlDocument();
			var resolver = new KakXmlResolver();
			var settings = new XmlReaderSettings();
			settings.XmlResolver = resolver;
			settings.DtdProcessing = DtdProcessing.Ignore;
			using (var stream = Kak.Open(filename))
			using (var r = XmlReader.Create(stream, settings))
				doc.Load(r);
			// The file's base name becomes the page of every effect it defines, e.g. intro.xml
			// gives page "intro"; effects in included files take their own file's name.
			string page = Path.GetFileNameWithoutExtension(filename);
			// Matches <script> elements at any depth and yields only their element children, so
			// comments directly under <script> never reach load.
			load(doc.SelectNodes("//script/*"), page);
		}

		#region xml element collector methods

		private void load(XmlNodeList nodeList, string page)
		{
			foreach (XmlNode node in nodeList) {
				// Any top-level element name not listed below aborts loading with an Error.
				switch (node.Name) {
					case "shaders":
						foreach (XmlNode n in node.ChildNodes) {
							// Whitespace and comment nodes are skipped; each shader element needs
							// name, vertex and fragment attributes and is built immediately.
							if (n.NodeType != XmlNodeType.Element) continue;
							Shader s = ShaderManager.LoadShaderByString(n.Attributes.GetNamedItem("name").InnerText,
								n.Attributes.GetNamedItem("vertex").InnerText, n.Attributes.GetNamedItem("fragment").InnerText);
							s.Build();
						}
						break;
					case "effects":
						foreach (XmlNode n in node.ChildNodes) {
							// Only <effect> children count; anything else, comments included, is
							// passed over silently.
							if (n.Name == "effect") {
								_console.TraceInformation(n.Name);
								Effect e;
								e = LoadEffect(n);
								_console.TraceInformation("(effect) adding effect : " + e.Name);
                                _console.TraceInformation("(effect) adding effect : " + e);
								// Initialize runs before Page is assigned and before the effect
								// joins the manager, so it cannot rely on either.
								e.Initialize();
								e.Page = page;
								_effectManager.AddEffect(e);
							}
						}
						break;
					case "include":
						// Included files load recursively in document order, each adding effects
						// under its own page name.
						loadInclude(node.ChildNodes);
						break;
					case "module":
						loadModule(node.ChildNodes);
						break;
					case "textures":
						loadTextures(node);
						break;
					case "splines":
						foreach (XmlNode splineNode in node.ChildNodes)
						{
							// Each child of <splines> is one named spline; a later one with the
							// same name replaces an earlier one.
							Parser.LoadSplines(splineNode);
						}
						break;
					default:
						throw new Error("unknown element : " + node.Name + " = " + node.InnerText);
				}
			}
		}

		//!
		//! \brief Loads the modules listed in the given nodes
		//! \param nodeList the nodes naming the module files
		//!
		private void loadModule(XmlNodeList nodeList)
		{
			// Only <filename> children are allowed; unlike includes, even a comment aborts
			// loading.
			foreach (XmlNode node in nodeList) {
				switch (node.Name) {
					case "filename":
						_effectManager.LoadModule(node.InnerText);
						break;
					default:
						throw new Error("(loadmodule) unknown element : " + node.Name + " = " + node.InnerText);
				}
			}
		}

		//!
		//! \brief Loads the nested scripts listed in the given nodes
		//! \param nodeList the nodes naming the included files
		//!
		private void loadInclude(XmlNodeList nodeList)
		{
			foreach (XmlNode node in nodeList) {
				switch (node.Name) {
					case "filename":
						LoadXml(node.InnerText);
						break;
					// Comments are logged and skipped.
					case "#comment":
						_console.TraceInformation("skipping comment : " + node.InnerText);
						break;
					default:
						throw new Error("(loadinclude) unknown element : " + node.Name + " = " + node.InnerText);
				}
			}
		}

		//!
		//! \brief Loads an effect from an XML node
		//! \param nodeList the XML node to load from
		//! \return the loaded effect
		//!
		public Effect LoadEffect(XmlNode nodeList)
		{
			// Requires type, name, start and stop attributes; start and stop are seconds read with
			// the current culture, e.g. "2.5" becomes 2.5 s.
			string type = nodeList.Attributes.GetNamedItem("type").InnerText;
			Effect ret = _effectManager.CreateEffect(type);
			// Checked only in debug builds; in a release build an unknown type fails with a
			// NullReferenceException when the name is set.
			Debug.Assert(ret != null, "plugin \"" + nodeList.InnerText + "\" not found");

			ret.Name = nodeList.Attributes.GetNamedItem("name").InnerText;
			_console.TraceInformation("loading effect :"+ret.Name);
			ret.Start = TimeSpan.FromSeconds(Convert.ToSingle(nodeList.Attributes.GetNamedItem("start").InnerText));
			ret.Stop = TimeSpan.FromSeconds(Convert.ToSingle(nodeList.Attributes.GetNamedItem("stop").InnerText));
			
			// For Utd effects rootDirectory is loaded before filename whatever their order in the
			// XML; the general loop below then loads both again along with every other parameter.
			if (type == "Utd") {
				//processing rootdir/filename & p1/p2  order
				foreach (XmlNode n in nodeList.ChildNodes) {
					switch (n.Name) {
						case "parameter":
							string name = n.Attributes.GetNamedItem("name").InnerText;
							if (name == "rootDirectory")
								ret.LoadParameter(n);
							break;
					}
				}
				foreach (XmlNode n in nodeList.ChildNodes) {
					switch (n.Name) {
						case "parameter":
							string name = n.Attributes.GetNamedItem("name").InnerText;
							if (name == "filename")
								ret.LoadParameter(n);
							break;
					}
				}
			}



			foreach (XmlNode n in nodeList.ChildNodes) {
				switch (n.Name) {
					case "rendertarget":
						// The named texture must already be registered and be a framebuffer, which
						// holds when textures are loaded before the effects that use them.
						string texture = n.Attributes.GetNamedItem("texture").InnerText;
						Texture t = Manager<Texture>.Get(texture);
						if (!(t is TextureFramebuffer)) {
							throw new Error("texture is not a rendertarget [" + t.Key + "], in effect " + ret.Name);
						}
						ret.RenderTarget = (TextureFramebuffer)t;
						break;
					case "parameter":
						ret.LoadParameter(n);
						break;
					case "#comment":
						_console.TraceInformation("script comment : " + n.InnerText);
						break;
					default:
						// Any other child element aborts loading the effect.
						throw new Error("(loadEffect) unknown element (outer) : " + n.Name + " = " + n.InnerText);
				}
			}
			
			return ret;
		}

		private void loadTextures(XmlNode texturesNode)
		{
			// Children other than texture and settings, comments included, are ignored.
			foreach (XmlNode node in texturesNode) {
				switch (node.Name) {
					case "texture":
						loadTexture(node);
                        break;
					case "settings":
						// Stored by texture name in TextureManager.SettingsMap; each value must
						// name an OpenTK enum member exactly, e.g. clamps="ClampToEdge", since
						// Enum.Parse is case-sensitive here and throws otherwise.
						string texture = node.Attributes.GetNamedItem("texture").InnerText;
						string clamps = node.Attributes.GetNamedItem("clamps").InnerText;
						string clampt = node.Attributes.GetNamedItem("clampt").InnerText;
						string min = node.Attributes.GetNamedItem("min").InnerText;
						string mag = node.Attributes.GetNamedItem("mag").InnerText;

						TextureManager.TextureSettings settings = new TextureManager.TextureSettings();
						settings.ClampS = (TextureWrapMode)Enum.Parse(typeof (TextureWrapMode), clamps);
						settings.ClampT = (TextureWrapMode)Enum.Parse(typeof (TextureWrapMode), clampt);
						settings.MinFilter = (TextureMinFilter) Enum.Parse(typeof (TextureMinFilter), min);
						settings.MagFilter = (TextureMagFilter) Enum.Parse(typeof (TextureMagFilter), mag);
						TextureManager.SettingsMap[texture] = settings;
						break;
				}
			}
		}

        #region Texture likes

		//!
		//! \brief Loads a texture as declared in an XML node
		//! \param rootNode the node where the texture definition is in
		//! \return the loaded texture
		//! 
		private Texture loadTexture(XmlNode rootNode)
		{
		    Texture t;
			// A target attribute makes a framebuffer texture ("true" or "color" for color, "depth"
			// for depth); without it the texture is read from a file.
			if (rootNode.Attributes.GetNamedItem("target") != null) {
				/*textures need to be aligned to
				 * http://www.opentk.com/doc/graphics/frame-buffers
				 */ 
				string target = rootNode.Attributes.GetNamedItem("target").InnerText;
				if (target == "true" || target == "color") {
					t =  new TextureFramebufferColor();
				} else if (target == "depth") {
					t = new TextureFramebufferDepth();
				} else  {
					throw new Error(string.Format("{0}'s target has unknown value: {1}",rootNode, target));
				}

			} else {
                t = new TextureFile();
            }

            t.Key = rootNode.Attributes.GetNamedItem("name").InnerText;
			
			// clamp sets both wrap axes together; only "edge" and "repeat" are accepted.
			if (rootNode.Attributes.GetNamedItem("clamp") != null) {
				switch(rootNode.Attributes.GetNamedItem("clamp").InnerText) {
					case "edge":
						t.ClampS = TextureWrapMode.ClampToEdge;
						t.ClampT = TextureWrapMode.ClampToEdge;
						break;
					case "repeat":
						t.ClampS = TextureWrapMode.Repeat;
						t.ClampT = TextureWrapMode.Repeat;
						break;
					default:
						throw new Error("NIET "+rootNode.Attributes.GetNamedItem("clamp").InnerText+" gebruiken");
				}
			}
			
			foreach (XmlNode node in rootNode.ChildNodes) {
				switch (node.Name) {
					// filename applies only to file textures; on a framebuffer texture the cast
					// throws.
					case "filename":
						_console.TraceInformation("Loading texture" + node.InnerText);
                        ((TextureFile)t).Filename = node.InnerText;
						break;
					// resize-filter is accepted and ignored, and size is only logged.
					case "resize-filter":
						break;
					case "size":
						_console.TraceInformation("SIZE TAG FOUND! OLD DATA!");
						break;
					default:
						throw new Error("(loadTexture) unknown element : " + node.Name + " = " + node.InnerText);
				}
			}

            // Optional width and height must be plain integers, since int.Parse throws on anything
            // else.
            if (rootNode.Attributes.GetNamedItem("width") != null)
            {
                t.Width = int.Parse(rootNode.Attributes.GetNamedItem("width").InnerText);
            }
            if (rootNode.Attributes.GetNamedItem("height") != null)
            {
                t.Height = int.Parse(rootNode.Attributes.GetNamedItem("height").InnerText);
            }

			// Registered under its name, which rendertarget entries in effects look up.
			Manager<Texture>.Add(t.Key, t);

		    return t;
		}
		#endregion

		#endregion
		#endregion
		#region Publics

		public override string ToString()
		{
			return _effectManager.ToString();
		}
		
		#endregion

		//!
		//! \brief stores the given XML text, indented, in a file
		//! \param text the XML text to store
		//! \param filename the filename to save to
		//! \pre requires the file to be write-accessible
		//!
		private void reformatAndSaveXML(string text, string filename)
		{
			// Parsing first means malformed text throws before the target file is opened, leaving
			// any existing file unchanged.
			var doc = new XmlDocument();
			TextReader tr = new StringReader(text);
			var settings = new XmlReaderSettings();
			settings.XmlResolver = new KakXmlResolver();
			var reader = XmlReader.Create(tr, settings);
			
			doc.Load(reader);

			var tws = new XmlWriterSettings();
			tws.Encoding = Encoding.UTF8;
			// Output is indented UTF-8 whatever the layout of the input text.
			tws.Indent = true;

			using (XmlWriter xtw = XmlWriter.Create(filename, tws))
			{
				doc.Save(xtw);
			}
            
		}

		//!
		//! \brief stores each effect page in its own file, returning the filenames of these pages
		//! \param mainscriptFilename the filename of the main script
		//! \pre filename is writeable
		//!
		string[] saveEffectPages(string mainscriptFilename)
		{
			var filenames = new List<string>();

			// One file per page, named after the page.
			var pages = Core.EffectManager.GetPages();

	
			foreach (string page in pages) {
				string filename, script;
				var b = new StringBuilder();
				b.Append(_effectManager.ToXml(page));


				script = b.ToString();
				filename = page + ".xml";
				// A page whose file would take the main script's name gets a suffix, e.g. main
				// "demo.xml" and page "demo" give "demo.xmlpage.xml", so the page does not
				// overwrite the main file.
				if (filename == mainscriptFilename) filename = mainscriptFilename + "page.xml"; // the entrypoint won't have the effcts but import their page instead
				// Pages are written under Kak.DemoDir, but the returned names stay relative for
				// the include list.
				reformatAndSaveXML(script, Path.Combine(Kak.DemoDir,filename));
                
                filenames.Add(filename);
			}

			return filenames.ToArray();
		}

		//!
		//! \brief stores the xml script
		//! \param mainscriptFilename the filename to store the XML script in
		//!
		public void SaveScripts(string mainscriptFilename)
		{
			Core.EffectManager.ViewOneOff();
			// Only the file name is passed, because page file names are compared without a
			// directory.
			string[] scriptPages = saveEffectPages(Path.GetFileName(mainscriptFilename));
			var b = new StringBuilder();
			b.AppendLine("<?xml version=\"1.0\"?>");
			b.AppendLine("<script>");

            //Texture
			b.Append(Parser.SplinesToXml());
			// Splines, then textures, come before the include list, so on reload textures are
			// registered before the page files' effects look up their rendertargets.
			b.Append(TextureManager.ToXml());

            //Include
            b.AppendLine("<include>");
			// Each page file becomes one <filename> entry, which load's include case feeds back
			// into LoadXml.
			foreach (string filename in scriptPages) {
				b.AppendLine("<filename>" + filename + "</filename>");
			}
            //End include
            b.AppendLine("</include>");
            b.AppendLine("</script>");
            string script = b.ToString();
            
			// The main file is written under Kak.DemoDir after all page files, through the same
			// reformatting.
			reformatAndSaveXML(script, Path.Combine(Kak.DemoDir, mainscriptFilename));
		}
	}
}
