/*
 * Overrides Calculate to return one float built from x and t through c and s calls.
 */
#pragma warning disable 108
#pragma warning disable 162
namespace Talnetec {
}
public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    public override float Calculate()
    {
            
                    // The double literals make this sum a double, so the cast narrows it to float.
                    return (float)(c((x*1034.234 + t)) + (s((x*123 + t*12.3))*c((x*234 + t*20))*0.1));
            
               
    }
}
