/*
 * Lists the blend modes, such as the Blend mode that GetPreview uses for drawing.
 */
namespace Talnetec.Core
{
	public enum BlendType
	{
		Blend = 0,
		Add,
		Mul,
		Sub,
		Rsub,
		OneOne
	};
}
