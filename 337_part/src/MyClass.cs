/*
 * Returns a fixed constant minus the inherited t as a float.
 */
using Talnetec.Core;
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
public override float Calculate() {
// The subtraction runs in double, then narrows to float.
return (float)(426.6666666666667-t);
}
public MyClass() {}
}
