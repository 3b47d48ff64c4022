/*
 * Calculate returns a value that falls linearly as t increases.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        {
            float result;
            // For example, t of 0.25 gives 1500, and t above one gives negatives.
            result = (2000f - (2000f * t));
            return result;
        }
    }
}
