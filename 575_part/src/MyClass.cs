/*
 * Subclasses BaseGeneratedParser so that Calculate ignores all state and returns -240.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate ()
    {
        return -240f;
    }
}
