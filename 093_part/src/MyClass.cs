/*
 * Overrides Calculate to return 0.4 plus s of t times 0.3, as float.
 */
using Talnetec.Core;
using Talnetec.Core.Exceptions;
using Talnetec.Core.Extensions;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser
{
        public override float Calculate()
        {
            // The sum is computed in double, then narrowed to float.
            return (float)( 0.4+ s(t* 0.3));
        }
}
