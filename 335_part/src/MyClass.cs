/// <summary>
/// Computes a result by multiplying the member t by fifty.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	/// <summary>
	/// Example: t = 2 returns 100.
	/// </summary>
	public override float Calculate() { return (float)((this.t * 50f)); }
	public MyClass()
	{
	}
}
