/*
 * Holds application settings in static fields and fills them from an XML configuration file in
 * Load; fields keep their initial values until Load runs, and ResizeEventHandler keeps Width and
 * Height current afterwards. Load also sets TextureManager.DirectoryPrefix from the data
 * directory, and UpdateLinesPrinted writes one value back into the same file.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;

namespace Talnetec.Core {
	public static class Configuration {

		public static string DataDir = "data/";
		public static string Title;
		public static int Width;
		public static int Height;
		
		public static Type Logger;
		public static int Volume;
		public static float Progresscount = 666;
		public static bool FullScreen; 
		public static bool MotionBlur;
		
		public static string LoadingImage;
		public static string DefaultImage;
		public static string Launcher;
		
		// Indicator settings
		
		
		public static float IndicatorLeft= 0;
		public static float IndicatorRight = 1;
		public static float IndicatorTop = 0.1f;
		public static float IndicatorBottom = 0.2f;
		public static float [] IndicatorColor = new float [4];
		
		
		public static DirectoryInfo TexturesLoadPath = null;
		
		/// <summary>
		/// Fits a resize event with sender, width and height and only records the new size.
		/// </summary>
		public static void ResizeEventHandler(object sender, int width, int height)
		{
			Width = width; Height = height;
		}
		
		/// <summary>
		/// Changes only the count attribute of indicator/linesPrinted and saves; if that node is
		/// absent the file is left untouched.
		/// </summary>
		public static void UpdateLinesPrinted(string filename, int count)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// A null resolver stops the loader from fetching external DTDs or entities the file
			// refers to.
			xmlDoc.XmlResolver = null;
			xmlDoc.Load( filename );
			XmlNode linenode = xmlDoc.SelectSingleNode("//configuration/indicator/linesPrinted");
			if( linenode != null)
			{
				linenode.Attributes["count"].Value = count.ToString();
				xmlDoc.Save( filename );
			}
		}
		
		public static void Load(string filename)
		{
		
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.Load( filename );
			
			
			XmlNode nodeLogger = xmlDoc.SelectSingleNode("//configuration/logger");
			// The logger, video, datadir, audio and launcher nodes must exist: SelectSingleNode
			// returns null for a missing path and the member access after it throws
			// NullReferenceException.
			string val = nodeLogger.Attributes["type"].Value;
			// Type.GetType finds a plain name only in the calling assembly and mscorlib; other
			// types need an assembly-qualified name, or null leads to the Error below.
			Logger = Type.GetType( val );
			if (Logger == null) {
				throw new Error("unknown logger type : " + val);
			}
			
			XmlNode nodeVideo = xmlDoc.SelectSingleNode("//configuration/video");
			if( nodeVideo.Attributes["fullscreen"] != null )
				FullScreen =  Convert.ToBoolean( nodeVideo.Attributes["fullscreen"].Value );
			
			foreach (XmlNode node in nodeVideo.ChildNodes ) {
				// Comments and whitespace are skipped; any other unknown element aborts loading.
				if (node.NodeType != XmlNodeType.Element) continue;
				switch (node.Name) {
					case "title" : Title = node.InnerText; break;
					case "width" : Width = Convert.ToInt32( node.InnerText ); break;
					case "height" : Height = Convert.ToInt32( node.InnerText ); break;
					case "motionblur" : MotionBlur = Convert.ToBoolean(node.InnerText); break;
					case "loadingImage": LoadingImage = node.Attributes.GetNamedItem("filename").InnerText; break;
					case "defaultImage": DefaultImage =  node.Attributes.GetNamedItem("filename").InnerText; break;
					default: throw new Error("unknown element in video section : " + node.Name + " = " + node.InnerText);
				}
			}
			
			DataDir = xmlDoc.SelectSingleNode("//configuration/datadir").Attributes["default"].Value;
			TextureManager.DirectoryPrefix = DataDir;
			
			foreach(XmlNode node in xmlDoc.SelectNodes("//configuration/textures/load"))
			{
				Console.WriteLine("adding texture files : " + node.Attributes.GetNamedItem("files").InnerText);
				// Each load node overwrites the previous result, so the last one wins. DataDir
				// "data/" with files "textures/a.png" gives the directory data/textures.
				TexturesLoadPath = Directory.GetParent(DataDir + node.Attributes.GetNamedItem("files").InnerText);
			}
			
			XmlNode nodeAudio = xmlDoc.SelectSingleNode("//configuration/audio");
			foreach (XmlNode node in nodeAudio.ChildNodes ) {
				// Children other than volume, including text and comment nodes, fall through and
				// are ignored.
				switch (node.Name) {
					case "volume" : Volume = Convert.ToInt32( node.InnerText ); break;
				}				
			}
			
			Launcher = xmlDoc.SelectSingleNode("//configuration/launcher").Attributes["file"].Value;
			
			XmlNode nodeIndicator;
		
			nodeIndicator = xmlDoc.SelectSingleNode("//configuration/indicator/pos");
			if( nodeIndicator != null)
			{
				// InvariantCulture makes "0.1" parse the same under any system locale; once pos
				// exists all four attributes are required.
				IndicatorLeft = 	Convert.ToSingle(nodeIndicator.Attributes["left"].Value, CultureInfo.InvariantCulture);
				IndicatorRight = 	Convert.ToSingle(nodeIndicator.Attributes["right"].Value, CultureInfo.InvariantCulture);
				IndicatorTop	 =  Convert.ToSingle(nodeIndicator.Attributes["top"].Value, CultureInfo.InvariantCulture);
				IndicatorBottom	 =  Convert.ToSingle(nodeIndicator.Attributes["bottom"].Value, CultureInfo.InvariantCulture);
			}
			
			nodeIndicator = xmlDoc.SelectSingleNode("//configuration/indicator/color");
			if( nodeIndicator != null)
			{	
				IndicatorColor[0] = Convert.ToSingle(nodeIndicator.Attributes["r"].Value, CultureInfo.InvariantCulture);
				IndicatorColor[1] = Convert.ToSingle(nodeIndicator.Attributes["g"].Value, CultureInfo.InvariantCulture);
				IndicatorColor[2] = Convert.ToSingle(nodeIndicator.Attributes["b"].Value, CultureInfo.InvariantCulture);
				IndicatorColor[3] = Convert.ToSingle(nodeIndicator.Attributes["a"].Value, CultureInfo.InvariantCulture);
				
			}
			else
			{
				// Without a color node the indicator is mid grey at half opacity.
				IndicatorColor[0] = 0.5f;
				IndicatorColor[1] = 0.5f;
				IndicatorColor[2] = 0.5f;
				IndicatorColor[3] = 0.5f;
			}
				
			
			nodeIndicator = xmlDoc.SelectSingleNode("//configuration/indicator/linesPrinted");
			if( nodeIndicator != null)
			{
				// The 666 initialiser only applies before Load; afterwards the value is the file's
				// count or 1000.
				Progresscount = Convert.ToSingle(nodeIndicator.Attributes["count"].Value);
			}
			else
			{
				Progresscount = 1000;
			}
		}
		
	}
}
