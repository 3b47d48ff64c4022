/*
 * Computes one fixed expression: inherited t times twenty, passed to c, cast to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate() { return (float)c(t*20f);}
    public MyClass() {}
}
