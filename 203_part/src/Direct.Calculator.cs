/*
 * Overrides Calculate to return f(9), cast to float, from the base parser.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
 public override float Calculate()
  {
     return (float)f(9);
  }
}
