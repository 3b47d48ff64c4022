using System.Numerics;
using System.Diagnostics.CodeAnalysis;
using StringBuilder = System.Text.StringBuilder;
using global::Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(t * 300f);
    }
}
