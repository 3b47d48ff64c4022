/*
 * Defines a parser whose Calculate override always returns 23, with member-hiding warnings
 * suppressed.
 */
#pragma warning disable 108

namespace GeneratedNamespace
{
    public class MyClass : Talnetec.Core.BaseGeneratedParser
    {
        public override float Calculate()
        {
            return 23f;
        }
    }
}
#pragma warning restore 108
