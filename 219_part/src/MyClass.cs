/*
 * Subclasses the base parser; Calculate reads no parser state or input.
 */
using System.CodeDom;
using Talnetec.Core;
using Talnetec.Core.Nodes;
using Talnetec.Core.Tokens;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// The f suffix makes the literal a float, matching the return type.
		return 0.2f;
	}
}
