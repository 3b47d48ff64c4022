/*
 * Defines a parser whose Calculate override always returns -265, ignoring any input.
 */
using Talnetec.Core;

    public class MyClass : BaseGeneratedParser
    {
        public override float Calculate()
        {
            return -265f;
        }
    }
