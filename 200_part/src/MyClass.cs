/*
 * Supplies the base parser's Calculate override, narrowing f(20) to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)f(20);
    }
}
