/*
 * Returns one and a half times z times t, as a float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
  public override float Calculate()
  {
    // For example, z=2 and t=3 give 9.
    return (float)(z*1.5*t);
  }
  public MyClass()
  {
  }
}
