/*
 * Gives the parser base a calculation that ignores all state.
 */
using Talnetec.Core;
using System.Dynamic;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
		// The int literal converts implicitly to float.
		return -350;
	}
}
