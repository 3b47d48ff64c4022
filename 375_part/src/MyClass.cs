/*
 * Supplies the parser's Calculate result as f(14) plus the inherited member t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser{
	public override float Calculate()
	{
		return f(14) + t;
	}
}
