/*
 * Subclass of BaseGeneratedParser whose Calculate override always returns the constant -89.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        float result = -89f;
        
        return result;
    }
}
