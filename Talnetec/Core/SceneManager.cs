/*
 * Alias of Manager<Scene3d> that shares its static scene registry.
 */
using Talnetec.Core.Engine3d;

namespace Talnetec.Core
{
    public class SceneManager : Manager<Scene3d>
    {
    }
}
