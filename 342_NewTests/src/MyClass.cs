/*
 * Defines a minimal parser subclass that overrides one calculation.
 */
namespace NewTests
{
    public class MyClass : Talnetec.Core.BaseGeneratedParser
    {
        
        /// <summary>
        /// Reads no input or state, so every call returns the same result.
        /// </summary>
        public override float Calculate()
        {
            return 41f;
        }
    }
}
