/// <summary>
/// Generated parser with a custom calculation
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    /// <summary>
    /// Overridden method for custom calculation logic
    /// </summary>
    public override float Calculate()
    {
        // Custom calculation for this file
        return 800f + t * 400f;
    }
}
