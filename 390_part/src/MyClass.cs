using Talnetec.Core;

/// <summary>
/// Evaluates the stored expression "s(t * 80) * 2" using the base class's s and t.
/// </summary>
public class MyClass : BaseGeneratedParser
{
   /// <summary>
   /// The Calculate method.
   /// Implementation of a required method form the base class.
   /// Expression in Json
   /// "s(t * 80) * 2"
   /// </summary>
  public override float Calculate()
  {
   // Example: with t = 0.5, s gets 40 and its result is doubled.
   return (((float)((((float)((base.s((((float)(t*((float)(80))))))))*((float)(2))))))); 
   } //end of method
} //end of class 
