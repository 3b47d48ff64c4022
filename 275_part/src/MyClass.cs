/// <summary>
/// Extends the generated-parser base so its calculation always yields 39.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
	/// <summary>
	/// Reads no fields or input, so every call returns the same value.
	/// </summary>
	public override float Calculate()
	{
		return 39;
	}
}		
