/*
 * Overrides Calculate so the base parser's caller gets a fixed linear formula in t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    /// <summary>
    /// Calculate the result
    /// </summary>
    /// <returns>Result as float</returns>
    public override float Calculate() 
    {
        // For example, t = 0.5 gives 2 - 4 * 0.5 = 0.
        return (float)(2.0F - (4.0F * t));
    }
}
