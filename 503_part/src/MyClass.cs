/*
 * Subclasses BaseGeneratedParser, overriding Calculate with a constant result.
 */
using Talnetec.Core;

public class MyClass:BaseGeneratedParser
{
    public override float Calculate()
    {
        // The int literal converts implicitly to float, giving 530f.
        return 530;
    }
}
