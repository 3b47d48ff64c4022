/*
 * Supplies a parser subclass whose calculation result never varies.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
public override float Calculate()
{
return 170f;
}
/// <summary>
/// Empty body; the base constructor still runs implicitly.
/// </summary>
public MyClass()
{
}
}
