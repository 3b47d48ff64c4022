/*
 * Overrides Calculate to return one plus three times f(14, 1), as a float.
 */
using Talnetec.Core.Classes;
using Talnetec.Core.FhirPathEngine;
using Talnetec.Core;
using Talnetec.Core.Interform;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // If f(14, 1) returns 2, the result is 1 + 3 × 2 = 7.
        return (float)
            (1f +  3f * (float)f(14, 1));
    }
}
