/*
 * Derives from BaseGeneratedParser, holding no state and ignoring all input.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
 public override float Calculate()
  {
 // The result is a constant, the same on every call.
 return 2f;
 }

 public MyClass() {}
}
