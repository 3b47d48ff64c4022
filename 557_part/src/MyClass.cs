/*
 * Supplies a Calculate override that returns 9 - 9*t, so t = 0 gives 9 and t = 1 gives 0.
 */
using Talnetec.Core; // Reference to the base class

public class MyClass : BaseGeneratedParser
{
    // Override the Calculate method to implement the equation
    public override float Calculate()
    {
        // Calculate the value using the given equation
        float result = 9f - 9f * t;
        
        // Return the result as a float
        return result;
    }
}
