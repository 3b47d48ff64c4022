/*
 * Overrides the base parser's Calculate with a constant that no field or input affects.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return 161.81818F;
    }
	public MyClass()
	{
	}
}
