/*
 * Overrides Calculate to return ninety times t as a float.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser

{
  public override float Calculate()
  {
    // For example, a t of 0.5 yields 45.
    return ((float) (90f * t));
  }
}
