/*
 * Overrides Calculate to return a quarter of f(1), minus t, as float.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser {
  public override float Calculate() {
    return (float)(f(1) * 0.25 * 1d - t);
  }
  public MyClass() { }
}
