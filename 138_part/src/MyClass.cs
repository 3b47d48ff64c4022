/*
 * Overrides the base class's Calculate with a fixed linear formula.
 */
using Talnetec.Core;
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {

  public override float Calculate() {
    // For example, t = 1 gives -900 + 1900 = 1000.
    return ((float)(-900f+1900f*t));
  }

  public MyClass() {
  }
}
