/*
 * Overrides Calculate to return the base-class value s(t * pi) multiplied by -800, which flips its
 * sign.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return s(t * pi) * -800f;
    }
}
