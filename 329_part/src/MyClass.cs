/*
 * Overrides the base parser's calculation to always return one constant, reading no state or
 * input.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
    public override float Calculate()
        {
            // Every instance and every call yields this same value.
            return 0.56f;
        }

    public MyClass () {
}
}
