/*
 * Returns 0.36 plus base.s of half t, narrowed to float.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate() {return (float)(0.36+base.s((t*0.5)));}

}
