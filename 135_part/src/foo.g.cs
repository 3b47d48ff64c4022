using UnityEngine;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return (float)(-40 + (0 + 10 * f(1)));
    }

}
