/*
 * Subclasses the base parser and overrides only Calculate, returning a constant.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
  {
    public override float Calculate()
    {
    return 0.1f;}

    public MyClass()
    {
    }
  }
