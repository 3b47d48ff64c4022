/*
 * Returns t plus one twentieth of f(14), cast to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(t + f(14)/20f);
    }
}
