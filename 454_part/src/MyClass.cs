/*
 * Overrides Calculate to map one framework value linearly to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Math runs in double, then narrows to float; 50 gives 0.8.
        return (float) (this.f(1, 31) * 0.01 + 0.3);
    }
    
}
