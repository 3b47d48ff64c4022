/*
 * Supplies a fixed-formula Calculate override for BaseGeneratedParser.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser {

  public override float Calculate()
  {
    // Example: f(1) returning 2 gives -280.
    return f(1) * -140f;
  }

}
