/*
 * Overrides the base class's Calculate to return f applied to the integer 1, cast to float.
 */
using System;
using Talnetec.Core;
using math = System.Math;

public class MyClass : BaseGeneratedParser {
  public override float Calculate() {
    return (float)f(1);
  }
}
