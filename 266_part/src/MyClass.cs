/*
 * Parser subclass that computes nothing at call time.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Result never varies between calls.
        return 1079f;
    }

    public MyClass() { }
}
