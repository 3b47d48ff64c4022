/// <summary>
/// Maps t onto a line falling from 1080, floored at -210.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
  public override float Calculate()
  {
    // For example, t=0.5 gives 0, and t above about 0.597 stays at -210.
    return (float)global::System.Math.Max(1080 + t * -2160, -210);
  }
  
  public MyClass ()
  {
  }
}
