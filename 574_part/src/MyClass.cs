/*
 * Turns the inherited t into a straight-line result.
 */
using Talnetec.Core;

	public class MyClass : BaseGeneratedParser
	{
	    public override float Calculate()
	    {
	        // At t = 0.5: 20 + 70 = 90.
	        return (float)(20 + t * 140);
	    }
	}
