/*
 * Subclasses BaseGeneratedParser; its Calculate override always returns 1.1, ignoring input.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate() 
    {
        return 1.1f;
    }
}
