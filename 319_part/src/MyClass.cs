/*
 * Supplies a parser subclass whose Calculate reads no state and returns 2080.
 */
#pragma warning disable
using Talnetec.Core;

public class MyClass : BaseGeneratedParser
{ 
    public override float Calculate() { 
        // The int literal converts implicitly and exactly to float.
        return 2080; 
    } 
} 
