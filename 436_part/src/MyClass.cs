/*
 * Overrides Calculate to always return the constant -0.5, regardless of instance state.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
  public override float Calculate()
  {
    return -0.5f;
  }
}
