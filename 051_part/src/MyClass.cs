/// <summary>
/// Overrides Calculate to return f(1) multiplied by 100, cast to float.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
   {
      public override float Calculate()
      {
         return (float)(f(1) * 100f);
      }
   }
