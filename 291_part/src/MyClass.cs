/// <summary>
/// The Calculate override takes no input and reads no state, so every call yields the same float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		return -0.84f;
	}
}
