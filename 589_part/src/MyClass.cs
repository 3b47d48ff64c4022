/*
 * Returns t scaled by 0.01, multiplying in double before narrowing to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
	public override float Calculate()
	{
#line 1
		 // For example, t of 250 gives 2.5.
		 return (float)(t*(0.01 ));

	}

}				
