/*
 * Computes a float by applying a fixed linear map to s(t).
 */
using System.CodeDom.Compiler;
using Talnetec.Core;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
        public override float Calculate() 
        {
        	// Multiplication binds first, so s(t)=0.5 gives -200-200=-400.
        	return (float)((s(t) * -400 - 200));
        }
}
