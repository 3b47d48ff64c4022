/*
 * Overrides the base parser's calculation step so it always returns one fixed float.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return 434.54544f;
    }
}
