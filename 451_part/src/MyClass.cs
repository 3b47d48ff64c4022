/*
 * Supplies the engine a fixed formula through its Calculate override.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
  public override float Calculate()
  {
    // The 9f divisor avoids integer division.
    return (float)((f(1, 20) )/( 9f ));
  }


}
