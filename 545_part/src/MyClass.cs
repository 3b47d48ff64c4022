/*
 * Overrides the base parser's Calculate to scale t by 1020.
 */
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{
    public override float Calculate()
    {
        // For example, t = 0.5 returns 510.
        return (float)(t * 1020f);
    }
    
    public MyClass()
    {
    }
} 
