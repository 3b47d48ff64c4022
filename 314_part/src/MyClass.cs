/// <summary>
/// Overrides the inherited calculation with a constant, reading no instance state.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // The integer literal converts implicitly to float, giving exactly 550.0f.
        return 550;
    }
}
