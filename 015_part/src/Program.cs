/// <summary>
/// Computes a linear value from the inherited t on each Calculate call.
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
public override float Calculate( )
{
   // Example: t = 0.5 gives 950 - 810 = 140.
   return (float) (-810+1900*(t));
}

}
