/*
 * Supplies a constant 38 through the overridden Calculate, reading no parser state.
 */
#pragma warning disable 219

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
  public override float Calculate()
  {
    return 38f;
  }
}
