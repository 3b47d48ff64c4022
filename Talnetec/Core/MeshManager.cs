/*
 * Manager specialised for Scene; it declares no members of its own.
 */
using IronPython;
using IronPython.Compiler;
using IronPython.Runtime;
using IronPython.Modules;
using IronPython.Hosting;

using Talnetec.Core.Log;
using Talnetec.Core.Mesh;

namespace Talnetec.Core {
	public class MeshManager : Manager<Scene>{
	}
}
