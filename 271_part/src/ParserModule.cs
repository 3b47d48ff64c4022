/*
 * Entry-point holder whose Main only prints a loading message; the private constructor blocks
 * instantiation.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using Talnetec.Core;

[System.Runtime.CompilerServices.CompilerGlobalScope()]
public sealed class ParserModule
{
    
    private ParserModule()
    {
    }
    
    private static void Main(string[] argv) 
    {
        Console.WriteLine("loading boo stuff");
    }
}
