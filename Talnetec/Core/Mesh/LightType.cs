/*
 * Kinds of light source, numbered from one rather than zero.
 */
namespace Talnetec.Core.Mesh {
	public enum LightType {
		Omni=1,
		Targetspot=2,
		Directional=3
	}
}
