/*
 * Produces one float per Calculate call by scaling t, applying s, then scaling again.
 */
using Talnetec.Core;


public class MyClass : BaseGeneratedParser
{
	public override float Calculate ()
	{
		// Example: t = 0.5 gives s(40) * 8.
		return (float)(s (t * 80) * 8);
	}
}
