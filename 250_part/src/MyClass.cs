/*
 * Overrides the inherited calculation with a single call to f on 15.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
   
    public override float Calculate()
    {
        // Calling through base reaches the parent's f even if a subclass overrides it.
        return (float)base.f(15);
    }
}
