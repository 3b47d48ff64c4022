using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    // Override the Calculate() method.
    public override float Calculate()
    {
        // Computed in double then narrowed to float; t=3 gives 0.5.
        return (float)(0.2 + 0.1 * t);
    }
}
