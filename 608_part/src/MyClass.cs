/*
 * Computes a single-precision result from the inherited members s, t and pi.
 */
using System;
using Talnetec.Core;
public class MyClass : Talnetec.Core.BaseGeneratedParser{   

        public override Single Calculate()
        {
            return Convert.ToSingle(s(t*6) * (pi));
        }
}
