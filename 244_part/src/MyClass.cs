/*
 * Returns 1920 plus 1920 times f(14) as a float.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    ///<inheritdoc/>
    public override float Calculate()
    {
        // Equals 1920 * (1 + f(14)); for example, f(14) = 0.5 gives 2880.
        return (float)(1920f + 1920f * f(14));
    }
}
