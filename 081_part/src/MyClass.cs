/*
 * Overrides Calculate to return a value that falls linearly as t rises.
 */
using System.Numerics;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t of 1 gives -1470.
        return unchecked((-500f - this.t*970f));
    }
    
    public MyClass()
    {
    }
}
