/*
 * Parser subclass whose calculation always yields the constant -120.
 */
using Talnetec.Core;

public class MyClass:BaseGeneratedParser
{
public override float Calculate()
{

            // Reads no fields or inputs, so every call returns this value.
            return -120f;

}
}
