/*
 * Overrides the base class's Calculate hook to produce a float derived from t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // The result stays within 190 to 370 only if s returns values between -1 and 1.
        return (float)(280f + s(t * 50f) * 90f);
    }
}
