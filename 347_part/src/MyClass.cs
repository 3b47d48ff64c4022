/// <summary>
/// Overrides the base Calculate with inherited t and s.
/// </summary>
public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate( )
	{
		// Example: if s returns 0.5, this returns 240.
		return (float)(base.s( ( double)this.t * 1.2 ) * 480f );
	}
	public  MyClass( ) : base( )
	{
	}
}
