/*
 * Supplies one float per Calculate call, computed from t through s.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Example: if s returns 1, the result is 9.4.
        return (float)(0.4 + s(t * 0.3) * 9f);
    }

    public MyClass()
    {
    }
}
