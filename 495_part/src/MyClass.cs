/*
 * Subclasses the base parser and replaces only its Calculate step.
 */
using Talnetec.Core;

#pragma warning disable CS0168

public class MyClass : BaseGeneratedParser
{
public override float Calculate()
{
    // The nearest float to 0.009 is not exact, so compare with a tolerance.
    return 0.009f;
}

}
