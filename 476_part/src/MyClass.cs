/*
 * Overrides the base parser's calculation so it always returns one fixed constant.
 */
using Talnetec.Core;



public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 7680;
    }
}
