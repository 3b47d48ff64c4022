/*
 * Maps t linearly to a float through the Calculate override.
 */
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
public override float Calculate()
{
        // t=0 gives -1900; t=1 gives 900.
        return (float)(-1900f + 2800f * t);
}

}
