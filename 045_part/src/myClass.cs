/*
 * Computes a linear value from the inherited t, falling 1080 per unit.
 */
using Talnetec.Core;
public class MyClass : Talnetec.Core.BaseGeneratedParser {
  override public float Calculate()
  {
    // At t = 0 this yields 1160; at t = 1, 80.
    return 1160f + this.t * -1080f;
  }
  public MyClass()
  {
  }
}
