/*
 * Overrides the framework's calculation step with a linear function of t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 gives 220 + 450 = 670.
        return (float)(220f + t * 900f);
    }

    public MyClass(){ } 
}
