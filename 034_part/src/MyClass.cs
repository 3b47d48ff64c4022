/// <summary>
/// Overrides Calculate to scale input zero by 0.5, then narrow the product to float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public MyClass()
    { }

    public override float Calculate()
    {
        // Example: an input of 3 gives 1.5.
        return (float)(0.5 * base.f(0));
    }
}
