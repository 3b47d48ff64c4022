/*
 * Evaluates one fixed expression, so every call returns the same result.
 */
using Talnetec.Core;

public class MyClass: Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The cast to float applies after the multiplication.
        return (float)( s ( f ( 19 ) ) * pi );
    }
	
    public MyClass() 
    {
	}
}
