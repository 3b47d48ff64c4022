/*
 * Subclasses the shared parser base with a calculation returning a constant.
 */
using Talnetec.Core;
using Lazinator.Buffers;
 
 public class MyClass : Talnetec.Core.BaseGeneratedParser
    {
        public override float Calculate()
        {
            // Reads no parser state, so every call gives the same value.
            return -700f;
        }
    }
