/*
 * Overrides Calculate to return 1900 minus 3200 times t.
 */
using Talnetec.Core;

public class MyClass:BaseGeneratedParser{
public override float Calculate()
{
	// Example: t = 0.5 gives 1900 + 3200 * -0.5 = 300.
	return (float)(1900.0f+3200.0f*(-t));
}
}
