/*
 * Calculate returns 0.6 plus s of t times 0.6, as float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
  public override float Calculate()
  {
    // Summed in double, narrowed to float only on return.
    return (float)(0.6 + s(t * 0.6));
  }
}
