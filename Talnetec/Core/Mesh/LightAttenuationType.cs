/*
 * Light falloff modes, numbered from one, so zero matches none.
 */
namespace Talnetec.Core.Mesh {
	public enum LightAttenuationType {
		None = 1,
		Inverse = 2,
		InverseSquare = 3
	}
}
