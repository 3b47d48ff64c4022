/*
 * Calculate returns t scaled by one hundred, as a float.
 */
using System.CodeDom.Compiler;

using Talnetec.Core;


public class MyClass : Talnetec.Core.BaseGeneratedParser 
{
  

	public override float Calculate()
	{
	            // Example: 0.25 gives 25.
	            return (float)((t * 100f));
	        
	}

	public MyClass()
	{
	}

}
