/*
 * Calculate returns f(12) scaled by 0.003, narrowed to float.
 */
using Talnetec.Core;
using System.Xml.Serialization;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    { 
        return (float)(0.003 * f(12)); 
    }
}
