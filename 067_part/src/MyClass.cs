/*
 * Overrides the base Calculate to return 0.4 times t as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Multiplied in double then narrowed, so t = 5 yields 2.0f.
        return (float)(0.4 * t);
    }
}
