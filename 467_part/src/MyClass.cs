/// <summary>
/// Produces a value by scaling t by 20, passing it to s, and multiplying that result by 20.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
  public override float Calculate()
  {
    // For example, t = 0.5 gives s(10) * 20.
    return (float)(base.s((float)(base.t * 20f)) * 20f);
  }
  public MyClass()
  {
  }
}
