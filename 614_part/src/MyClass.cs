/*
 * Overrides the base class's Calculate with a linear function of the inherited t.
 */
using Talnetec.Core;

public class MyClass:Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // For t = 2 this returns 460 + 3000 = 3460.
        return (float)(460f + 1500f * t);
    }
    public MyClass():base()
    {
    }
}
