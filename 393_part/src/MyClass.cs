/*
 * Overrides the base parser's Calculate to return one float product.
 */
using Talnetec.Core;
public class MyClass:BaseGeneratedParser
{
public override float Calculate()
{
// Multiplying by 1f leaves the product unchanged.
return (float)(f(14) * 1f * s(t));
}
}
