/*
 * One sample parser derives from BaseGeneratedParser and overrides Calculate with a constant.
 */
using Talnetec;
using Talnetec.Core;

// @@GENSTART@@
// DO NOT DELETE - Auto-generated parsers will get placed here.
// @@GENEND@@

public class MyClass : BaseGeneratedParser
{				
#region blank

/* Return negative 1000 */
public override float Calculate()
{
// The cast turns the integer literal into the float that Calculate returns.
return (float)-1000;
}
#endregion
}
