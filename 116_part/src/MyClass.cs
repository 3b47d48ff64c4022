/*
 * Subclasses the base parser and overrides Calculate with a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	/// <summary>
	/// The int literal converts implicitly to the float return type.
	/// </summary>
	public override float Calculate() => 1920;
}
