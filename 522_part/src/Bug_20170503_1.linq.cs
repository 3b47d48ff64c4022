/*
 * Overrides Calculate to return 110 plus base s applied to t times 9, cast to float.
 */
using Talnetec.Core;

public class MyClass: BaseGeneratedParser
{

    /// <tpl><![CDATA[(110+s(t*9))]]></tpl>
    public override float Calculate()
	{
            // For example, if s returns 5, the result is 115.
            return (float) ( 110f + (base.s(t * 9f)));
       
	}	
}
