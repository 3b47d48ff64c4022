/// <summary>
/// Subclasses the base parser so Calculate yields a constant, reading no state or input.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		return 109f;
	}
}
