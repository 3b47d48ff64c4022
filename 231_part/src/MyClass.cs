/// <summary>
/// Overrides the base parser's Calculate with a constant result that reads no parsed state.
/// </summary>
public class MyClass:Talnetec.Core.BaseGeneratedParser{
	public override float Calculate(){
		return  - 220;
	}
}
