/*
 * Overrides Calculate to return t plus eight times f(2).
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{
	public override float Calculate()
	{
		// Multiplication binds first: f(2)=0.5 yields t+4.
		return (float)(this.t + this.f(2) * 8f);
	}
	public MyClass():base()
	{
	}
}
