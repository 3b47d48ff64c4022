/*
 * Overrides the base parser's Calculate, reading the inherited member t.
 */
using Talnetec.Core;
using Talnetec.Core.No;
using System.Runtime.CompilerServices;

public class MyClass: Talnetec.Core.BaseGeneratedParser {
	public override float Calculate() {
		// For example, t = 3 gives 8 + 6 = 14.
		return (float)((8f + (this.t * 2f)));
	}
}
