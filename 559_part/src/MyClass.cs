/*
 * Overrides the base parser's Calculate with a fixed linear formula in t.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
public override float Calculate()
{
// For example, t = 0.5 gives -420 - 1000 = -1420.
return (float)(-420f - t * 2000f);
}
public MyClass() { }
}
