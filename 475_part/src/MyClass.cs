/*
 * Subclasses the generated parser base so Calculate returns a constant and reads no state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 52F;
    }
    #region Constructors

    /// <summary>
    /// Adds no setup beyond the base constructor.
    /// </summary>
    public MyClass()
    {
    }
    #endregion
}
