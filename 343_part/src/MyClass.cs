/*
 * Overrides Calculate to return 0.8 minus t as a float.
 */
using Talnetec.Core;
using Talnetec.Core.CustomExpressions;
using Talnetec.Core.Trigonometrics;

public class MyClass : BaseGeneratedParser {
	public override float Calculate() {
		// Subtraction runs in double precision before narrowing to float.
		return (float)(0.8 - t);
	}
}
