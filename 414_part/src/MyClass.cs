/*
 * Subclasses BaseGeneratedParser, overriding Calculate; the empty constructor adds no setup.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
public override float Calculate( )
{
    // The int literal converts implicitly to float, giving 54.0f.
    return 54;
}

public MyClass()
   {
   }
}
