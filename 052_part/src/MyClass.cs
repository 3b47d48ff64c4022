/*
 * Calculate overrides the base parser's method and returns a linear function of t.
 */
using System.Dynamic;
using System.Security;
using Talnetec.Core; // BaseGeneratedParser

public class MyClass : Talnetec.Core.BaseGeneratedParser {
  public override float Calculate()
{
// Example: t = 15 gives -3000 + 3000 = 0.
return (float)(((-3000f) + (t * 200f)));
}
}
