/*
 * Subclasses BaseGeneratedParser, overriding only Calculate with a constant.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Integer literal converts implicitly to float, giving 60.0f.
        return 60;
    }
}
