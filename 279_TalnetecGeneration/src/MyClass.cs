/*
 * Overrides the base parser's Calculate to return 3960 times the inherited t as a float.
 */
#pragma warning disable 1591

namespace Talnetec.Generation {
    
    
    /// <summary>
    /// Class MyClass.
    /// </summary>
    public class MyClass : Talnetec.Core.BaseGeneratedParser {
        
        public override float Calculate() {
            // The product is converted to float only after the multiplication.
            return ((float)((3960 * t)));
        }
    }
}
#pragma warning restore 1591
