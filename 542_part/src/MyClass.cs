/// <summary>
/// Overrides the base Calculate to return 160 times t as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
  public MyClass()
  {
  }
  #line 160 "181-0.tmp"
  public override float Calculate()
  {
    return (float)(160f*t);
  }
  #line default
}
