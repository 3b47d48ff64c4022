/// <summary>
/// Gives the base evaluator one fixed expression through its Calculate override, which casts the
/// result to float.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		// For example, with t at 2, s receives -6, and its result is then multiplied by pi.
		return (float)(s(-t * 3f) * pi);
	}
}
