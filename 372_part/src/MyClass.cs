/// <summary>
/// Overrides Calculate to return t scaled by ten thousand as a float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
public override float Calculate(){ 
return (float)(t * 10000f);
}
public MyClass(){}
}
