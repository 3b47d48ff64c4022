/*
 * Supplies a linear formula by overriding the base parser's calculation hook.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 2 gives 80 + 80 = 160.
        return 80f + 40f*t;    
    }
}
