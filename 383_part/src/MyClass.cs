/*
 * Subclasses the base parser so Calculate always returns constant 66.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Integer literal converts implicitly to float 66f.
        return 66;
    }

}
