/*
 * Subclasses BaseGeneratedParser; its Calculate override uses no instance state or input.
 */
using Talnetec.Core;

public class MyClass:BaseGeneratedParser
{
	public override float Calculate ()
	{
		return 1980.0f;
	}
}
