/*
 * Returns 500 minus 1600 times the inherited t, as a float.
 */
using System.Resources;
using Talnetec.Core;
/// <summary>
/// This class contains the user code
/// </summary>
public class MyClass : BaseGeneratedParser {
/// <summary>
/// For example, t = 0.25 gives 100.
/// </summary>
public override float Calculate( ){
{ return (float)(500f - t * 1600f);
 }}
public MyClass(){}
}
