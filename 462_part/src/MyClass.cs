/*
 * Overrides Calculate to return one fixed float expression.
 */
using Talnetec.Core;
public class MyClass : BaseGeneratedParser
{
public override float Calculate()
{
// The eight t*7f subtractions total 56t, so algebraically this is 125 + 200*c(t*pi) - 2516t.
return ((t*-2460f)+(c(t*pi)*200f)+125f-t*7f-t*7f-t*7f-t*7f-t*7f-t*7f-t*7f-t*7f);}
public MyClass() {
 return;
}
}
