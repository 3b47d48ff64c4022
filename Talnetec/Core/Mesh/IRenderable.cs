/*
 * Contract for objects drawn directly or through compiled display lists.
 */
namespace Talnetec.Core.Mesh {
	public interface IRenderable{
		void Render();
		void CompileDisplayList();
		void ExecuteDisplayList();
	}
}
