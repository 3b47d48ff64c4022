/*
 * Returns the inherited t multiplied by -410 as a float, overriding Calculate.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {
  public override float Calculate() {
    return (float) (this.t * -410f);
  }
}
