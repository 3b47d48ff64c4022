/*
 * Supplies a Calculate result: f(1) times one, cast to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(f(1) * 1f);
    }
}
