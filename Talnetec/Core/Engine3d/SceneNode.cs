using OpenTK;
using OpenTK.Graphics.OpenGL;
using Talnetec.Core.SceneGraph;

namespace Talnetec.Core.Engine3d
{
    /// <summary>
    /// Class that is used to store a scene node in the scene graph.
    /// </summary>
    public class SceneNode : BaseNode
    {

        public Scene3d Owner;

        public SceneNode ()
        {
			
        }

    }
}
