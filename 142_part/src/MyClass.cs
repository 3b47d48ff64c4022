/*
 * Defines a parser whose Calculate override returns a constant and reads no state.
 */
using Talnetec.Core;
using Talnetec.Core.Commpressor;
using Talnetec.Core.Parser;
using Talnetec.Core.MiddleOut;


public class MyClass : BaseGeneratedParser
{

public override float Calculate()
        {

        // The int literal converts implicitly to the float 110f.
        return 110;


        }
}
