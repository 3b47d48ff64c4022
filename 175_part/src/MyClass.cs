/*
 * Overrides the inherited Calculate hook so every evaluation returns f(2) cast to float.
 */
using SPI;
using Talnetec.Core;

public class MyClass : BaseGeneratedParser{

	public override float Calculate(){
return (float)f(2);}
}
