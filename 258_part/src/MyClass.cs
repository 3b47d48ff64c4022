/*
 * Overrides the base parser's calculation with a fixed float formula.
 */
using Talnetec.Core;
using Sys = Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
	public override float Calculate() {
		// Multiplication binds first: f(14) returning 2 gives 800 - 380 = 420.
		return (float)(800f - base.f(14) * 190f);
	}
	public MyClass() {
	}
}
