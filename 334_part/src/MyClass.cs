/// <summary>
/// Returns negated t times 12.123, remainder by ten, as float.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        // Remainder keeps the dividend's sign, so t = 1 gives -2.123.
        return (float)(-t * 12.123 % 10d);
    }
}
