/*
 * Manager specialised to Material, adding no members of its own.
 */
namespace Talnetec.Core {
	public class MaterialManager : Manager<Material> {

		public MaterialManager() {
		}
	}
}
