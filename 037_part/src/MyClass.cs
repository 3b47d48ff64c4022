/*
 * Subclasses the parser base so Calculate returns -67 regardless of any parser state.
 */
using Talnetec.Core;
using Talnetec;

public class MyClass : BaseGeneratedParser
{
  public override float Calculate()
  {
    return -67F;
  }
}
