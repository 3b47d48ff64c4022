/// <summary> 
/// AUTO GENERATED CODE DONT CHANGE IT
/// </summary>
public class MyClass : Talnetec.Core.BaseGeneratedParser
{
public override float Calculate()
{
// Subtraction runs in double precision, then the result is narrowed to float.
return (float)(183.0508474576271-t);
}
}
