/*
 * Computes a float from t as s(80t) times -0.1t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 2 gives -0.2 × s(160).
        return (float)(s(t * 80) * -t * 0.1);
    }
}
