/*
 * Scales the value of f(1) by 0.015 and narrows the product to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    /// <summary>
    /// Example: f(1) of 200 gives 3.
    /// </summary>
    public override float Calculate() { return (float)(f(1) * 0.015); }
}
