/// <summary>
/// Overrides Calculate with a fixed float result that reads no parser state.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{    
    public override float Calculate()
    {
        // The int literal converts implicitly to float, giving -2.0f.
        return -2;
    }
}
