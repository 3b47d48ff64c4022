/*
 * Overrides the base parser's Calculate with a constant, reading no input or state.
 */
using Talnetec;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{

 /// <summary>
 /// The integer literal converts implicitly to float -334.0f.
 /// </summary>
 public override float Calculate()
 {return -334;}
}
