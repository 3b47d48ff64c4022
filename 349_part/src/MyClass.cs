/*
 * Computes x minus t times x, mathematically x times (1 - t), as a float.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser {
     /// <summary>
     /// Example: x = 4 and t = 0.25 give 4 - 1 = 3.
     /// </summary>
     public override float  Calculate(){ return (float)(1f * x - t * 1f * x); }
     public MyClass () : base() {
       } } // end class
