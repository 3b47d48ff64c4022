/*
 * Supplies a BaseGeneratedParser subclass whose Calculate override reads no state, so every call
 * on any instance gives one constant.
 */
using Talnetec.Core.Conversions;
using Talnetec.Core.Conversions.Util;
using Talnetec.Core.Enums;
using Talnetec.Core.Mapping;
using Talnetec.Core.RuleBollocks.RuleChecker;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        return 4000f;
    }
    /// <summary>
    /// Does no setup of its own, leaving any initialisation to BaseGeneratedParser.
    /// </summary>
    public MyClass()
    {
    
    }
}
