/*
 * Overrides the base parser's Calculate with one fixed expression.
 */
[assembly: global::System.Reflection.AssemblyVersion("0.0.0.0")]
public  class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		// Evaluated in double, then cast; t=1, x=2 gives -1.
		return (float)(-t*x*0.3-0.4);
	}
	public MyClass()
    {
    }
}
