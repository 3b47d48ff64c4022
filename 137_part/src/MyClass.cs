/// <summary>
/// Evaluates 40 - 20*t, with t inherited from the base parser.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Multiplication binds first: t = 1.5 gives 40 - 30 = 10.
        return 40 - 20 * t;
    }
}
