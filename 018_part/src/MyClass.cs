/// <summary>
/// Overrides the inherited Calculate so every call returns one fixed float.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // No field, argument or base state affects this value.
        return 0.0001f;
    }
}
