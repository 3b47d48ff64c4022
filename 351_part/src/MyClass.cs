/// <summary>
/// Calculate returns 0.5 plus f(1) as the parser's float result.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser 
{
	public override float Calculate() {

		// The sum is computed in double, and only the total is narrowed to float.
		return (float)(0.5 + f(1));


	}
}
