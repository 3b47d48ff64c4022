/*
 * Overrides the base parser's Calculate with a fixed float result.
 */
using System.CodeDom.Compiler;
using System.CodeDom;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{

        public override float Calculate()
        {
            // No state or input changes this value.
            return -8f;
        }	
}
