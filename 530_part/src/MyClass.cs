/// <summary>
/// Overrides Calculate from Talnetec.Core.BaseGeneratedParser to always return the constant 2112 as
/// a float, without reading any input.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		return 2112f;
	}
}
