 /// <summary>
 /// Overrides Calculate to return 0.7 without reading any input or state.
 /// </summary>
 public class MyClass : Talnetec.Core.BaseGeneratedParser
 {

     public override float Calculate()
     {
     
        return (float)0.7f;
     
     }
}
