/*
 * Overrides BaseGeneratedParser's Calculate to return the float constant 100, ignoring all input.
 */
using Talnetec.Core;
using System.Runtime.CompilerServices;

public class MyClass : BaseGeneratedParser
{

    public override float Calculate()
    {
        float returnValue_ = 100;
        return returnValue_;
    }
}
