/*
 * Maps the inherited t linearly to a float, so t = 1 gives 920.
 */
using System.Runtime.CompilerServices;
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
    public override float Calculate()
    {
        // t = 0 gives -980.
        return (float)(-980f + 1900f * t);
    }
}
