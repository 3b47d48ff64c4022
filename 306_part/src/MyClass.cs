/*
 * Overrides Calculate from BaseGeneratedParser to return one fixed formula as float.
 */
using Talnetec.Core;

/// <summary>
/// A parser for this code snippet: "1080 + 50*f(1)".
/// </summary>  
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, if f(1) returned 2, this gives 1180.
        return (float)(1080f + 50f * f(1));
    }
}
