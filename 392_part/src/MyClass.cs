/*
 * Parser subclass whose calculation never reads any state.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
	#region result_type_implementation
	public override float Calculate()
	{
		// Constant; no fields or inputs affect it.
		return -600.0f;
	}
	#endregion
}
