/*
 * Lists the material kinds, numbered from one, starting with Standard.
 */
namespace Talnetec.Core.Engine3d
{
	public enum MaterialType
	{
		Standard = 1,
		Lightmap,
		Cell,
		Blend,
		TexName
	};
}
