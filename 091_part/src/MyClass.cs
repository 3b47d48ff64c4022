/*
 * Subclasses BaseGeneratedParser so that Calculate returns a constant.
 */
using Talnetec.Core;
using System.Numerics;



public class MyClass : BaseGeneratedParser
{


	public override  float Calculate()
	{
		// Reads no state or input, so every call returns 9.
		return 9f;
	}
}
