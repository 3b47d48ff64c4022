/*
 * Overrides Calculate to return base s of t times 0.1.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
	public override float Calculate() {
		// Computed in double, then narrowed to float.
		return (float)base.s(t * 0.1);
	}
}
