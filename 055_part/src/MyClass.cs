/*
 * Returns f(21) times 200 times x as this generated parser's result.
 */
#pragma warning disable 108, 162

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return  f(21) * 200f * x;
    }

    public MyClass()
    {
    }
}
#pragma warning restore 108, 162
