/*
 * Overrides the base parser's Calculate to return inherited y, cast to float.
 */
using Talnetec.Core;
using System.Windows.Forms;

public class MyClass : BaseGeneratedParser
{
  public override float Calculate()
  {
    // The cast may lose precision if y is wider than float.
    return (float) y;
  }

  public MyClass() { }
}
