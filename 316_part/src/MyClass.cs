/// <summary>
/// Overrides the base calculation to return a constant derived from the inherited pi.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
   public override float Calculate() {
      // Divides in double precision, then narrows the result to float.
      return (float)(1080d / pi);
   }
}
