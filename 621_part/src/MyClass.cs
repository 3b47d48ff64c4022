/*
 * Calculate returns 1080·(1−t) using inherited t; for example, t=0.5 gives 540.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(-1080.0f*t + 1080.0f);
    }
}
