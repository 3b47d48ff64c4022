/*
 * Overrides the base class's Calculate so every call yields one constant, with no parameters or
 * state involved.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{

    public override float Calculate()
    {
        return -59f;
    }
}
