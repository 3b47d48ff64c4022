/*
 * Overrides the base parser's Calculate with a fixed linear formula.
 */
using Talnetec.Core;
using UnityEngine;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives 1080 + 1080 = 2160.
        return 1080.000000F + 2160.000000F * t;
    }
    
    public MyClass()
    {
    }
}
