/*
 * Subclasses the framework's base parser and overrides Calculate to return a constant.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
	public override float Calculate() { return -18.0f; }
}
