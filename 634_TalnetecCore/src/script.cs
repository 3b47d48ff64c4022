/*
 * Builds the runtime scene from XML scripts. LoadXml selects the children of script elements, and
 * Load dispatches each one by name: it compiles Boo code, builds shaders, creates effects from
 * plugins, loads modules, includes further files or registers textures. Shaders and textures go to
 * the static Manager queues, so their Load runs on the manager's worker thread, while effects are
 * initialized at once and handed to the EffectManager. Any unknown element name throws.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.IO;
using Boo.Lang.Compiler.Pipelines;

using OpenTK.Graphics;

using Talnetec.Interfaces;
using Talnetec.Interfaces.Effects;
using Talnetec.Interfaces.Graphics;

using Talnetec.Core;
using Talnetec.Core.Log;

namespace Talnetec.Core
{
	/// <summary>
	/// Doet het scripten van cortexb
	/// </summary>
	public sealed class Script
	{	    
	   	private Logger console = Logger.GetLogger("script");
		public EffectManager effectManager;
	    
	    public Script() 
	    {
			effectManager = new EffectManager();
	    }
	    
	    public void LoadXml(string filename)
	    {
	    	XmlDocument doc = new XmlDocument();
	    	doc.Load(filename);
			this.Load(doc.SelectNodes("//script/*"));

	    }
		
		// execute script stuff
	    public void Load(XmlNodeList nodeList)
	    {
	    	
			
			// Elements run in document order, so a textures element must come before an effects
			// element whose rendertarget names one of its textures.
			foreach (XmlNode node in nodeList){
				switch(node.Name){
					case "script":
						this.LoadScript(node);
						break;
					case "shaders":
						// Each shader element needs name, vertex and fragment attributes. Build
						// runs here on this thread, and Add then queues the shader, throwing if
						// the name is already in data.
						foreach (XmlNode childNode in node.ChildNodes) {
							if (childNode.NodeType != XmlNodeType.Element) continue;
							Shader shader = new Shader( childNode.Attributes.GetNamedItem("name").InnerText );
							shader.SetVertex( childNode.Attributes.GetNamedItem("vertex").InnerText );
							shader.SetFragment( childNode.Attributes.GetNamedItem("fragment").InnerText );
							shader.Build();
							Manager<Shader>.Add(shader.Name, shader);
						}
						break;
		
					case "effects":
						// Children other than effect elements, such as whitespace and comments,
						// are skipped without a message.
						foreach (XmlNode childNode in node.ChildNodes) {
							if (childNode.Name == "effect"){
								console.WriteLine(childNode.Name);
								Effect e = this.LoadEffect(childNode);
                                console.WriteLine("(effect) adding effect : " + e.Name);
                                console.WriteLine("(effect) adding effect : " + e.ToString());
								e.Initialize();
								effectManager.AddEffect(e);
							}
						}
						break;
					case "include":
				    	this.LoadInclude(node.ChildNodes);
				    	break;
					case "module":
				    	this.LoadModule(node.ChildNodes);
				    	break;
				    case "textures":
				    foreach (XmlNode childNode in node.ChildNodes){
						if (childNode.NodeType != XmlNodeType.Element) continue;
						this.LoadTexture(childNode);
				    }
				    break;
				    
				    default:
				    	throw new Error("unknown element : " + node.Name + " = " + node.InnerText);
				    	
					
				}
			}
	    }
	    
	    // execute script stuff
	    public void LoadModule(XmlNodeList nodeList)
	    {
			foreach (XmlNode node in nodeList){
				switch(node.Name){
					case "filename":
						// load dll
						
						effectManager.LoadModule(node.InnerText);
				    	break;
				    
					default:
						throw new Error("(loadmodule) unknown element : " + node.Name + " = " + node.InnerText);
				}
			}
	    }
	    // execute script stuff
	    public void LoadInclude(XmlNodeList nodeList)
	    {
			// Each filename is appended to Configuration.DataDir as is and parsed recursively with
			// LoadXml, so included files use the same script layout; comments are logged and
			// skipped.
			foreach (XmlNode node in nodeList){
				switch(node.Name){
					case "filename":
						this.LoadXml( Configuration.DataDir + node.InnerText);
				    	break;
				     case "#comment":
				    	console.WriteLine( "skipping comment : " + node.InnerText);
				    	break;
					default:
				    	throw new Error("(loadnclude) unknown element : " + node.Name + " = " + node.InnerText);
				}

			}
	    }
	    
	    //
	    // load a script in an effect
	    //
	    public Type LoadScript(XmlNode nodeList)
		{
			// Compiles the node's text as Boo in memory with duck typing on. On success it returns
			// the ScriptModule type, or null when there is none, after calling that type's
			// stringManip with "Tag" and printing the result when the method exists. On failure it
			// prints every compiler error and then throws.
			BooCompiler compiler = new BooCompiler();

			compiler.Parameters.Input.Add(new StringInput("<stdin>",nodeList.InnerText));
			compiler.Parameters.Pipeline = new CompileToMemory();
			compiler.Parameters.Ducky = true;
			CompilerContext context = compiler.Run();
			
			if(null != context.GeneratedAssembly)
			{
				Type type = context.GeneratedAssembly.GetType("ScriptModule");
	
				MethodInfo info = type != null ? type.GetMethod("stringManip") : null;
				if (info != null)
				{
					string args = (string) info.Invoke(null, new string[]{"Tag"});
					Console.WriteLine(args);
				}
	
				return type;
			}

			foreach(CompilerError error in context.Errors)
			{
				Console.WriteLine(error);
			}
			
			throw new Error("boo compile error");
		}
			

	    //
	    // load an effect from xml definition
	    //
	    public Effect LoadEffect(XmlNode nodeList)
	    {
			// The type attribute picks the plugin, and the start and stop attributes are seconds
			// parsed with the current culture, so 12.5 becomes a TimeSpan of 12.5 seconds.
			Effect effect = effectManager.CreateEffect(nodeList.Attributes.GetNamedItem("type").InnerText);
			Debug.Assert(effect != null, "plugin \"" + nodeList.Attributes.GetNamedItem("type").InnerText + "\" not found");
			if (effect == null)
				throw new Error("plugin \"" + nodeList.Attributes.GetNamedItem("type").InnerText + "\" not found");

			effect.Name = nodeList.Attributes.GetNamedItem("name").InnerText;
			
			console.WriteLine("loading effect :" + effect.Name);
			
			effect.Start = TimeSpan.FromSeconds(Convert.ToSingle( nodeList.Attributes.GetNamedItem("start").InnerText ));
			effect.Stop  = TimeSpan.FromSeconds(Convert.ToSingle( nodeList.Attributes.GetNamedItem("stop").InnerText ));
			
			foreach (XmlNode node in nodeList.ChildNodes){
				console.WriteLine("doing script node : " + node.Name);
				switch(node.Name){
					case "rendertarget":
						string txt = node.Attributes.GetNamedItem("texture").InnerText;
						// Get looks in both data and queue, so the texture may still be loading; a
						// name not yet registered throws.
						effect.RenderTarget = Manager<Texture>.Get(txt);
						break;

					case "parameter":
						effect.LoadParameter(node);
						break;
					
					
				    case "#comment":
				    	console.WriteLine("script comment : " + node.InnerText);
				    	break;

				    default:
				    	throw new Error("(loadEffect) unknown element (outer) : " + node.Name + " = " + node.InnerText);
				}

			}
			return effect;
	    }
	    

	    //
	    // load a texture from xml
	    //
		public Texture LoadTexture(XmlNode rootNode)
		{
			// The clamp attribute accepts only edge or repeat and applies it to both S and T;
			// without the attribute the texture keeps its defaults.
			Texture newtexture = new Texture();
			
			newtexture.Key = rootNode.Attributes.GetNamedItem("name").InnerText;
			
			if ( rootNode.Attributes.GetNamedItem("clamp") != null )
			{
				switch(rootNode.Attributes.GetNamedItem("clamp").InnerText)
				{
					case "edge":
		                newtexture.ClampS = TextureWrapMode.ClampToEdge;
		                newtexture.ClampT = TextureWrapMode.ClampToEdge;
	                break;
	                    
					case "repeat":
		                newtexture.ClampS = TextureWrapMode.Repeat;
		                newtexture.ClampT = TextureWrapMode.Repeat;
	                break;
	                    
					default:
						throw new Error("NIET "+ rootNode.Attributes.GetNamedItem("clamp").InnerText +" gebruiken");
				}
			}
			
			foreach (XmlNode node in rootNode.ChildNodes) 
			{
				switch (node.Name) 
				{
					case "filename":
						console.WriteLine("Loading texture" + Configuration.DataDir + node.InnerText);
						newtexture.Filename = Configuration.DataDir + node.InnerText;
	                break;
	                    
	                
					// A size child is only reported; width and height are read from attributes
					// further down.
					case "size":
							Console.WriteLine("SIZE TAG FOUND! OLD DATA!");
	                break;
	                
					case "resize-filter":
						// A resize-filter child is ignored.
						continue;
	                
	                default:
	                	throw new Error("(loadTexture) unknown element : " + node.Name + " = " + node.InnerText);
                
				}
			}
			
			if (rootNode.Attributes.GetNamedItem("width") != null) {
				newtexture.Width = int.Parse(rootNode.Attributes.GetNamedItem("width").InnerText);
			}
			if (rootNode.Attributes.GetNamedItem("height") != null) {
				newtexture.Height = int.Parse(rootNode.Attributes.GetNamedItem("height").InnerText);
			}
			
			// When Filename is still empty after the children are read, the texture is marked as a
			// render target instead of being loaded from a file.
			if (newtexture.Filename == "") {
				newtexture.Target = true;
			}
			
			// Queued for the worker thread; a key already in data throws.
			Manager<Texture>.Add(newtexture.Key, newtexture);
			
			return newtexture;
		}
		
		public override string ToString ()
		{
			return effectManager.ToString();
		}
		
	}
}
