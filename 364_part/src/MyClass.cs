/*
 * Returns 5 plus a linearly falling term floored at 80, so results never drop below 85.
 */
using Talnetec.Core;
using System;
using System.Linq;

public class MyClass : BaseGeneratedParser
{
    /// <summary>
    /// Calculates expression based on T
    /// 5 + Max((1000 + (T * -1200)), 80)
    /// </summary>
    public override float Calculate()
    {
        // Example: t = 0.5 gives 1000 - 600 = 400, so the result is 405.
        return (5 + Math.Max((1000 + (t * -1200)), 80));
    }
}
