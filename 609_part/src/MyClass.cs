/*
 * Overrides Calculate with a fixed expression.
 */
using Talnetec.Core;

public class MyClass : global::Talnetec.Core.BaseGeneratedParser {
    
    /// <see cref="BaseGeneratedParser.Calculate" />
    public override float Calculate() {
        // Cast applies only to the finished result.
        return (float)( -20 - ( f( 14 ) * 30 ) );
    }
}
