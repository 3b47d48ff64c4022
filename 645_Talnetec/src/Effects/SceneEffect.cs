/*
 * Loads a scene file once through SaxLoader and caches it in Manager under both the root-plus-file
 * path and the bare file name. Each Draw resets both OpenGL matrices, passes the timer to the
 * shake parser, selects the named camera and renders the scene at that time. Initialize must run
 * before Draw.
 */
using System;
using Talnetec.Core;
using Talnetec.Core.Math3d;
using Talnetec.Mesh.Loader;
using OpenTK.Graphics;
namespace Talnetec.Effects
{
public class SceneEffect : Effect
{
	public SceneEffect()
	{
		mesh3d = null;
	}	
	
		public float timer;
		public string filename;
		public string rootDirectory;
		public string camera = "Camera01";

		private Talnetec.Core.Mesh.Scene mesh3d;
		private DateTime start;
		
		
		public Parser shake = new Parser("0");

		
		public override void Initialize()
		{
		
		
		string name = rootDirectory + filename;
		System.Console.WriteLine("xml filename "+name);
		SaxLoader loader = new SaxLoader();
		loader.DataDir = rootDirectory;
		// If a scene is already cached under this full path, it is reused. The load, both cache
		// entries and the display-list step below then run only the first time.
		if(Manager<Talnetec.Core.Mesh.Scene>.ContainsKey(name) )
		{
			mesh3d = Manager<Talnetec.Core.Mesh.Scene>.Get(name);
			return;
		}
		
		start = DateTime.Now;
		mesh3d = loader.Load(filename);
		
		Manager<Talnetec.Core.Mesh.Scene>.Add(name,mesh3d);	
		
		mesh3d.DestroyInternalDataKeepDisplayList();
		
		if(!Manager<Talnetec.Core.Mesh.Scene>.ContainsKey(filename))
			Manager<Talnetec.Core.Mesh.Scene>.Add(filename,mesh3d);

		}

		
		
public override object Draw()

	{


                GL.MatrixMode (MatrixMode.Projection);
		GL.LoadIdentity();
		GL.MatrixMode (MatrixMode.Modelview);
		GL.LoadIdentity();
		
		shake.SetVar(0, timer);
		mesh3d.SelectCamera(camera);
		mesh3d.Draw(timer);
		
		
		
		GL.Disable(EnableCap.Fog);
		
		
		
		return null;
		}

}
}
