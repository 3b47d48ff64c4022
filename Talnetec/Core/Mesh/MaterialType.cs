/*
 * Kinds of material, numbered from one, so zero matches none.
 */
namespace Talnetec.Core.Mesh {
	public enum MaterialType {
		Standard=1,
		Lightmap=2,
		Cell = 3,
		Blend = 4,
		TexName = 5
	}
}
