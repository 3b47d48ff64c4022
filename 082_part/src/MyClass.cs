/*
 * Overrides Calculate to scale the inherited t by 20, cast to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(t * 20f);
    }

    public MyClass()
    {

    }
}
