/// <summary>
/// Overrides Calculate to return base.f(1) multiplied by ninety, as a float.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate() {
		return (float)(base.f(1) * 90f);
	}
}
