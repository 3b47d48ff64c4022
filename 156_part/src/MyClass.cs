/*
 * Overrides the base parser's calculation to return one minus the inherited t.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    //CODE_PLACE_HOLDER_START - Used By Collie - DON'T MODIFY
    public override float Calculate()
    {
        // For example, t = 0.25 gives 0.75. Nothing clamps t, so t = 2 gives -1.
        return (float)(1f - t);
    }
    //CODE_PLACE_HOLDER_END - Used By Collie - DON'T MODIFY
}
