/// <summary>
/// Overrides Calculate to return five times f(14), with float arithmetic throughout.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser{
       public override float Calculate(){ 
 return ((float)((5f)*(f(14))))			;}
         
}
