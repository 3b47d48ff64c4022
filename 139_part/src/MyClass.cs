/*
 * Overrides the base parser's Calculate hook so every call returns the same constant, independent
 * of any parser state.
 */
using Talnetec.Core.Model;
using Talnetec.Core.Interfaces.Parser;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		return 0.14f;
	}
}
