/*
 * Overrides Calculate to return the inherited t plus 0.023 as a float.
 */
#region Generated

using Talnetec.Core;

#region NameSpaces



#endregion
public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // Added in double, then narrowed: t of 1 gives 1.023f.
        return (float)(0.023 + t);
    }

    public MyClass()
    {
    }
}

#endregion
