/*
 * Overrides the base parser's calculation with a constant result.
 */
using System.Xml.Serialization;
using Talnetec.Core;



public class MyClass : BaseGeneratedParser
{
public override float Calculate ()
{
	// No input or parser state affects this value.
	float angle = 270;	return angle;
}
}
