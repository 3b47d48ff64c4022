/*
 * Overrides the base parser's calculation so that every call yields one constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // No fields or inputs are read, so repeated calls always agree.
        return -31.0f;
    }
}
