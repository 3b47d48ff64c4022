/*
 * Computes the fixed formula in double arithmetic, then narrows it to float.
 */
using Talnetec.Core;

/// <summary>
/// Parser statement:
/// ```
/// 0.5 - t*0.1
/// ```
/// </summary>
public class MyClass : BaseGeneratedParser
{

    public override float Calculate()
    {
        // Example: t = 2 gives 0.5 - 0.2 = 0.3.
        return (float)(0.5-t*0.1);
    }
}
