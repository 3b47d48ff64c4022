/*
 * Overrides the base parser's calculation to return the inherited t scaled by 1.3.
 */
using Talnetec.Core;
namespace Talnetec.Core.Generated
{
	public class MyClass : BaseGeneratedParser
	{
		public override float Calculate()
		{
			// The product is computed in double, then narrowed to float, possibly losing
			// precision.
			return (float) (1.3 * t);
		}
	}
}
