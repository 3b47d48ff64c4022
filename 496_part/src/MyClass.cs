/*
 * Supplies a fixed result to the base parser's calculation hook.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()  
    {
        // The int literal converts implicitly to float -810.0.
        return -810;
    }
}
