/*
 * Subclasses BaseGeneratedParser so that Calculate returns a fixed float without reading any state
 * or input.
 */
using Talnetec.Core;
using System.Linq.Expressions;
public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		return 320f;
	}
}
