/*
 * Overrides Calculate with a linear formula in the inherited t.
 */
using global::Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
  public override float Calculate() 
  {
    // For example, t = 0.5 gives 290 - 950 = -660.
    return (float) (290f + 1900f * -t);
  }
  public MyClass()
  {
  }
}
