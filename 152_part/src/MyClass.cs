/*
 * Subclasses the shared parser base and overrides Calculate with a linear formula in t.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
  public override float Calculate()
  {
    // Computed in double, then cast to float; t = 2 gives 0.
    return (float)(-0.8 + 0.4 * t);
  }

  public MyClass()
  {
  }
}
