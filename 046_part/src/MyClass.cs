/*
 * Overrides Calculate to return a linear function of the inherited t.
 */
using System.Runtime.CompilerServices;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    /// <summary>
    /// 600 - 500 * t;
    /// </summary>
    public override float Calculate()
    {
        // Not clamped, so t = 2 gives -400.
        return (float)(600f + -500f * t);
    }
    
    
    public MyClass()
    {
    }
}
