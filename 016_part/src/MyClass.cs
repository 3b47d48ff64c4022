/*
 * Subclasses BaseGeneratedParser so Calculate always returns one fixed float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
        // The F suffix rounds away digits beyond float precision.
        return 276.92306522615365F;
    }
}
