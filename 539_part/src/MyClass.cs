/*
 * Each Calculate call returns the negation of s at ten times t.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)((-s((double)(t * 10f)))); 
    }

}
