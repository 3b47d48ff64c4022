/*
 * Overrides the base parser's Calculate so it always returns one constant float.
 */
using System.Linq.Expressions;
using Talnetec;
using Talnetec.Common;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return -590f;
    }
}
