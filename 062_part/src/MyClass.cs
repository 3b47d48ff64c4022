// ReSharper disable All

// ReSharper disable once CheckNamespace
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {    
		// For example, t = 0.5 gives 1400 - 800 = 600.
		return (float)((t * 2800f) + -800f);    
    }
}
