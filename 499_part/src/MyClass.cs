/// <summary>
/// Calculate returns f(2) multiplied by 0.9, as a float.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate ()
	{
		// Multiplies in double, then narrows to float; e.g. 50 gives 45.
		return (float)(f (2) * 0.9);
	}
}
