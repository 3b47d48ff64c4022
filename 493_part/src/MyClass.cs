/*
 * Overrides Calculate on BaseGeneratedParser to return ten times f(1).
 */
using Talnetec.Core;

    public class MyClass : BaseGeneratedParser
    {
         public override float Calculate()
         {
                // For example, f(1) returning 2.5 gives 25.
                return (10.0f * f(1));
         }
    }
