/*
 * Renders an animated 3D scene loaded from a file under rootDirectory, keeping one Scene3d per
 * full path in Manager<Scene3d> so later loads of the same path reuse the stored scene. Setting
 * filename loads the scene at once, so rootDirectory must already hold its final value. The
 * scene-global properties read and write that shared scene3d and fall back to defaults while no
 * scene is loaded. Each Draw checks for a reload, sets GL depth and alpha state, and turns the
 * animated frame parameter into a 0..1 frame. It then passes that frame to the variation
 * expressions, picks a camera and renders.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using System.Xml.Serialization;


using Talnetec.Core;
using Talnetec.Core.Importers;
using Talnetec.Core.Engine3d;

namespace Talnetec.Effects
{
	public class Utd : Effect
	{
		/// <summary>
		/// Created anew by every LoadUtd call; Draw asks it to check whether the scene needs
		/// reloading.
		/// </summary>
		private UtdLoader loader;
		
		#region Parameters
		public Utd()
		{ 
			DepthTest = true; 
			ResetMatrices = true; 
		}
		
		/// <summary>
		/// Stays null until the filename parameter is assigned, which is also what triggers
		/// loading.
		/// </summary>
		private string m_filename = null;
		
		/// <summary>
		/// Concatenated directly in front of filename, so it needs its trailing slash. Changing it
		/// alone does not reload; only the filename setter calls LoadUtd.
		/// </summary>
		[Parameter]
		[DefaultValue("defaultutd/")]
		public string rootDirectory
		{
			get { return m_rootDirectory; }
			set { m_rootDirectory = value; }
		}
		private string m_rootDirectory = "defaultutd/";
		
		[Editor(typeof(FilteredFileNameEditor), typeof(UITypeEditor))]
		[Parameter]
		public string filename
		{
			get { return m_filename; }
			// Loads synchronously on every assignment, even when the value is unchanged. A path
			// already in the cache is reused rather than re-read.
			set { m_filename = value; LoadUtd(); }
		}
		
		[Parameter, DefaultValue("Camera01" )]
		public string camera
		{
			get { return m_camera; }
			set 
			{ 
				// Draw splits this string on ';' into camera names, so an empty value is rejected
				// here.
				if (value.Length == 0)
					throw new Error("no empty string allowed");
				m_camera = value; 
			}
		}
		private string m_camera = "Camera01";
		
		/// <summary>
		/// Evaluated every frame, truncated to int and wrapped over the ';'-separated camera list
		/// in Draw.
		/// </summary>
		[Parameter, DefaultValue(typeof(Parser), "0"), Description("Camera index")]
		public Parser CameraIndex
		{
			get { return cameraIndex; }
			set { cameraIndex = value; }
		}
		private Parser cameraIndex = new Parser("0");
		
		[Parameter, DefaultValue(typeof(bool), "false"), Description("Force 2-sided drawing")]
		public bool ForceTwoSided
		{
			get { return forceTwoSided; }
			set { forceTwoSided = value; }
		}
		private bool forceTwoSided = false;

		#region Scene globals (Profile 2)
		[Parameter, DefaultValue(false), Category("Advanced (Scene Global)")]
		public bool ShowAxis
		{
			get 
			{
				// Until a scene is loaded scene3d is null, so the getter returns false and the
				// setter does nothing.
				try { return scene3d.ShowAxis; }
				catch (NullReferenceException) { return false; }
			}
			set
			{
				if (scene3d != null) scene3d.ShowAxis = value;
			}
		}
		
		[Parameter, DefaultValue(false), Category("Advanced (Scene Global)")]
		public bool ShowNormals
		{
			get 
			{
				try { return scene3d.ShowNormals; }
				catch (NullReferenceException) { return false; }
			}
			set
			{
				if (scene3d != null) scene3d.ShowNormals = value;
			}
		}
		
		[Parameter, DefaultValue(false), Category("Advanced (Scene Global)")]
		public bool ShowLights
		{
			get 
			{
				try { return scene3d.ShowLights; }
				catch (NullReferenceException) { return false; }
			}
			set
			{
				if (scene3d != null) scene3d.ShowLights = value;
			}
		}
		
		[Parameter, DefaultValue(false), Category("Advanced (Scene Global)")]
		public bool ShowGrid
		{
			get 
			{
				try { return scene3d.ShowGrid; }
				catch (NullReferenceException) { return false; }
			}
			set
			{
				if (scene3d != null) scene3d.ShowGrid = value;
			}
		}
		#endregion

		[Parameter, DefaultValue(100)]
		public int FrameCount
		{
			get { return frameCount; }
			set { frameCount = value; }
		}
		private int frameCount = 100;
		
		[Parameter, DefaultValue(0)]
		public int StartFrame
		{
			get { return startFrame; }
			set { startFrame = value; }
		}
		private int startFrame = 0;
		
		[Parameter, DefaultValue(1)]
		public int Repeat
		{
			get { return repeat; }
			set { repeat = value; }
		}
		private int repeat = 1;
		
		#region IO
		[Parameter, DefaultValue(true), Category("Advanced")]
		public bool DepthTest
		{
			get { return depthtest; }
			set { depthtest = value; }
		}
		private bool depthtest = true;
		
		public enum AlphaMode { Blend, Test }
		
		[Parameter, DefaultValue(AlphaMode.Blend), Category("Alpha")]
		public AlphaMode AlphaTest
		{
			get { return alphatest; }
			set { alphatest = value; }
		}
		private AlphaMode alphatest = AlphaMode.Blend;
		
		[Parameter, DefaultValue(AlphaFunction.Less), Category("Alpha")]
		public AlphaFunction AlphaFunc
		{
			get { return alphafunc; }
			set { alphafunc = value; }
		}
		private AlphaFunction alphafunc = AlphaFunction.Less;
		
		[Parameter, DefaultValue(typeof(Parser), "1"), Category("Alpha")]
		public Parser AlphaReference
		{
			get { return alpharef; }
			set { alpharef = value; }
		}
		private Parser alpharef = new Parser("1");
		
		[Parameter, DefaultValue(true), Category("Advanced")]
		public bool ResetMatrices
		{
			get { return resetmatrices; }
			set { resetmatrices = value; }
		}
		private bool resetmatrices = true;
		#endregion
		
		#region Fog  (Profile 2)
		/// <summary>
		/// These setters write straight to scene3d, so they need a loaded scene. The getters fall
		/// back to the listed defaults.
		/// </summary>
		[Parameter, DefaultValue(Scene3d.FogEnum.None), Category("Fog (Scene Global)"), DisplayName("Mode")]
		public Scene3d.FogEnum FogMode  
		{
			get 
			{
				try { return scene3d.FogMode; }
				catch (NullReferenceException) { return Scene3d.FogEnum.None; }
			}
			set
			{
				scene3d.FogMode = value;
			}
		}

		[Parameter, DefaultValue(0f), Category("Fog (Scene Global)"), DisplayName("Linear Start"), Description("Only used while mode is Linear")]
		public float FogStart
		{
			get 
			{
				try { return scene3d.FogStart; }
				catch (NullReferenceException) { return 0; }
			}
			set
			{
				scene3d.FogStart = value;
			}
		}
		
		[Parameter, DefaultValue(600f), Category("Fog (Scene Global)"), DisplayName("Linear End"), Description("Only used while mode is Linear")]
		public float FogEnd
		{
			get 
			{
				try { return scene3d.FogEnd; }
				catch (NullReferenceException) { return 600; }
			}
			set
			{
				scene3d.FogEnd = value;
			}
		}

		[Parameter, DefaultValue(1f), Category("Fog (Scene Global)"), DisplayName("Exp Density"), Description("Only used while mode is Exp")]
		public float FogDensity  
		{
			get
			{
				try { return scene3d.FogDensity; }
				catch (NullReferenceException) { return 1; }
			}
			set
			{
				scene3d.FogDensity = value;
			}
		}
		
		[Parameter, DefaultValue(typeof(Color), "127,127,127,127"), Category("Fog (Scene Global)"), DisplayName("Colour"), Description("Only used in all modes")]
		public Color FogColor 			//RGBA, ints from 0-255
		{
			get 
			{
				// FogColor stores alpha in W and red, green, blue in X, Y, Z as 0..1 floats. The
				// (int) cast truncates after scaling by 255. Pink is returned when no scene is
				// loaded.
				try { return Color.FromArgb((int)(255*scene3d.FogColor.W), (int)(255*scene3d.FogColor.X), (int)(255*scene3d.FogColor.Y), (int)(255*scene3d.FogColor.Z)); }
				catch (NullReferenceException) { return Color.Pink; }
			}
			set
			{
				// Divides each 0..255 channel by 255, so 255 becomes 1.0 and 0 becomes 0.0.
				scene3d.FogColor.W = value.A/255f;
				scene3d.FogColor.X = value.R/255f;
				scene3d.FogColor.Y = value.G/255f;
				scene3d.FogColor.Z = value.B/255f;
			}
		}
		#endregion

		#region Variation (Profile 1.9)
		/// <summary>
		/// Variation expressions are handed to the scene on every Draw, and variable 0 is set to
		/// the current normalized frame before rendering.
		/// </summary>
		[Parameter, DefaultValue(typeof(Parser), "0"), Category("Variation"), Description("Position variation")]
		public Parser PositionX
		{
			get { return positionX; }
			set { positionX = value; }
		}
		private Parser positionX = new Parser("0");
		
		[Parameter, DefaultValue(typeof(Parser), "0"), Category("Variation"), Description("Position variation")]
		public Parser PositionY
		{
			get { return positionY; }
			set { positionY = value; }
		}
		private Parser positionY = new Parser("0");

		[Parameter, DefaultValue(typeof(Parser), "0"), Category("Variation"), Description("Position variation")]
		public Parser PositionZ
		{
			get { return positionZ; }
			set { positionZ = value; }
		}
		private Parser positionZ = new Parser("0");
		
		
		[Parameter, DefaultValue(typeof(Parser), "0"), Category("Variation"), Description("Rotation variation")]
		public Parser RotationX
		{
			get { return rotationX; }
			set { rotationX = value; }
		}
		private Parser rotationX = new Parser("0");

		[Parameter, DefaultValue(typeof(Parser), "0"), Category("Variation"), Description("Rotation variation")]
		public Parser RotationY
		{
			get { return rotationY; }
			set { rotationY = value; }
		}
		private Parser rotationY = new Parser("0");

		[Parameter, DefaultValue(typeof(Parser), "0"), Category("Variation"), Description("Rotation variation")]
		public Parser RotationZ
		{
			get { return rotationZ; }
			set { rotationZ = value; }
		}
		private Parser rotationZ = new Parser("0");


		[Parameter, DefaultValue(typeof(Parser), "1"), Category("Variation"), Description("Scale variation")]
		public Parser ScaleX
		{
			get { return scaleX; }
			set { scaleX = value; }
		}
		private Parser scaleX = new Parser("1");
		
		[Parameter, DefaultValue(typeof(Parser), "1"), Category("Variation"), Description("Scale variation")]
		public Parser ScaleY
		{
			get { return scaleY; }
			set { scaleY = value; }
		}
		private Parser scaleY = new Parser("1");
		
		[Parameter, DefaultValue(typeof(Parser), "1"), Category("Variation"), Description("Scale variation")]
		public Parser ScaleZ
		{
			get { return scaleZ; }
			set { scaleZ = value; }
		}
		private Parser scaleZ = new Parser("1");

		[Parameter, DefaultValue(typeof(bool), "false"), Category("Variation"), Description("Enable variation")]
		public bool EnableVariation
		{
			get 
			{
				try { return scene3d.enableVariation; }
				catch (NullReferenceException) { return false; }
			}
			set
			{
				scene3d.enableVariation = value;
			}
		}
		#endregion

		/// <summary>
		/// Expected to run 0..1; Draw multiplies it by Repeat and keeps only the fractional part.
		/// </summary>
		[Parameter, DefaultValue(typeof(Parser), "t"), Description("Normalized frame (0..1)")]
		public Parser CurrentFrame
		{
			get { return currentFrame; }
			set { currentFrame = value; }
		}
		private Parser currentFrame = new Parser("t");

		#endregion
		
		/// <summary>
		/// Public and replaced by LoadUtd or by the reload check in Draw. Draw does nothing while
		/// it is null.
		/// </summary>
		public Scene3d scene3d = null;
		
		TraceSource console = Logger.get("Utd");

		#region IO
		public void LoadUtd()
		{
			// With the defaults, filename "scene.utd" becomes "defaultutd/scene.utd", which is
			// both the load path and the cache key.
			string filenameFull = m_rootDirectory + m_filename;
			console.TraceInformation("utd filename " + filenameFull);
			loader = new UtdLoader();
			loader.DataDir = m_rootDirectory;
		
			// A cached scene is the same entry any other load of this path received, so
			// scene-global settings written later apply through that entry.
			if (Manager<Scene3d>.ContainsKey(filenameFull))
			{
				scene3d = Manager<Scene3d>.Get(filenameFull);
				console.TraceInformation(" Cached");
			}
			else
			{
				scene3d = loader.Load(filenameFull);
				Manager<Scene3d>.Add(filenameFull, scene3d);
				console.TraceInformation(" Not Cached");
			}
		}
		#endregion
		
		/// <summary>
		/// Loading happens in the filename setter, so nothing is prepared here.
		/// </summary>
		public override void Initialize() {}
		
		public override object Draw()
		{
			if (scene3d == null)
				return null;
				
			// Passed by ref because the reload check may replace the scene object.
			loader.CheckReload(ref scene3d);
				
			//Blend
			setBlend();
			
			// set animation data (params that are not animated and can be set once)
			scene3d.FrameCount = frameCount;
			scene3d.StartFrame = startFrame;
			// Assigned on the type, not the instance, so the last Draw call sets it for every
			// scene.
			Scene3d.ForceTwoSided = forceTwoSided;
			
			//Reset matrices
			if (ResetMatrices)
			{
				// Clears projection and modelview to identity and leaves Modelview as the current
				// matrix mode. The same flag is also passed to Render.
				GL.MatrixMode(MatrixMode.Projection);
				GL.LoadIdentity();
				GL.MatrixMode(MatrixMode.Modelview);
				GL.LoadIdentity();
			}
			
			// == DepthTest? ==
			if (DepthTest)
				GL.Enable(EnableCap.DepthTest);
			else
				GL.Disable(EnableCap.DepthTest);
	
			// == See blend function ==
			switch (alphatest)
			{
				case AlphaMode.Test:
					GL.Enable(EnableCap.AlphaTest);
					// The reference value is re-evaluated from the timer each frame, so it can be
					// animated.
					GL.AlphaFunc(alphafunc, alpharef.Get(Timer));
					break;
					
				case AlphaMode.Blend:
				default:
					GL.Disable(EnableCap.AlphaTest);
					break;
			}
			
			// calculate current frame
			float curframe = Math.Abs((CurrentFrame.Get(Timer)) * repeat % 1f);

			// set variation (global/automated or node specific)
			scene3d.VarPosX = positionX;
			scene3d.VarPosY = positionY;
			scene3d.VarPosZ = positionZ;
			scene3d.VarRotX = rotationX;
			scene3d.VarRotY = rotationY;
			scene3d.VarRotZ = rotationZ;
			scene3d.VarScaleX = scaleX;
			scene3d.VarScaleY = scaleY;
			scene3d.VarScaleZ = scaleZ;

			// Sets variable 0 of each variation expression to the normalized frame, so the
			// expressions can vary with animation time.
			scene3d.VarPosX.SetVar(0, curframe);
			scene3d.VarPosY.SetVar(0, curframe);
			scene3d.VarPosZ.SetVar(0, curframe);
			scene3d.VarRotX.SetVar(0, curframe);
			scene3d.VarRotY.SetVar(0, curframe);
			scene3d.VarRotZ.SetVar(0, curframe);
			scene3d.VarScaleX.SetVar(0, curframe);
			scene3d.VarScaleY.SetVar(0, curframe);
			scene3d.VarScaleZ.SetVar(0, curframe);
			
			// current camera
			string[] cameraList = m_camera.Split(';');
			int cameraI = (int)CameraIndex.Get(Timer);
			cameraI = Math.Abs(cameraI % cameraList.Length);
			scene3d.SelectCamera(cameraList[cameraI]);
			
			//Render frame
			scene3d.Render(curframe, ResetMatrices);
			
			return null;
		}
		
		/// <summary>
		/// Replays the root node's display list directly and needs scene3d to be loaded.
		/// </summary>
		public void DrawLists()
		{
			scene3d.Root.ExecuteDisplayList();
		}
	}
}
