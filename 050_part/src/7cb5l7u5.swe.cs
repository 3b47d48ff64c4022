/*
 * Derives from BaseGeneratedParser and overrides Calculate with a body that reads no fields, state
 * or input.
 */
using Talnetec.Core;


public class MyClass : BaseGeneratedParser
{//---------------------------------START BASE PARSER-----------------------------------

    public override float Calculate()
    {
        return 45.0f;
    }

    //---------------------------------END BASE PARSER-------------------------------------
}
