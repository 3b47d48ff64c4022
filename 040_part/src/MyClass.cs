/*
 * Overrides the base parser's calculation so the result never depends on state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate() 
    {
        // The f suffix makes the literal a float, matching the override's return type.
        return 0.055f;
    }
}
