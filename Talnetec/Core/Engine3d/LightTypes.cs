/*
 * Lists the light kinds and attenuation modes, each numbered from one, and declares a renderable
 * contract that can draw directly or compile and run a display list.
 */
using OpenTK;
using System.Xml.Serialization;
using Talnetec.Core.Collections;
using Talnetec.Core.SceneGraph;
using Talnetec.Core.Wot;
using OpenTK.Graphics.OpenGL;

namespace Talnetec.Core.Engine3d
{
	public enum LightType
	{
		Omni = 1,
		Targetspot,
		Directional
	};
	
	public enum LightAttenuationType
	{
		None = 1,
		Inverse,
		InverseSquare
	};
}

namespace Talnetec.Core.SceneGraph
{
	public interface IRenderable
	{
		void Render();
		void CompileDisplayList();
		void ExecuteDisplayList();
	}
}
