/*
 * Overrides the inherited calculation with a constant; the class holds no state and needs no
 * setup.
 */
using System.Dynamic;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using Talnetec.Core;

    public class MyClass: BaseGeneratedParser
    {
        public override float Calculate()
        {
            // Same value on every call, whatever state the instance or base holds.
            return 57600f;
        }
        public MyClass()
        {
        }
    }
