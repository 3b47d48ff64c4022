/*
 * The entry point only prints a loading message; the private constructor prevents instantiation.
 */
using System;
using Boo.Lang.Runtime;
using Boo.Lang;
[System.Runtime.CompilerServices.CompilerGlobalScope()]
public sealed class ParserModule
{
    static void Main(string[] argv)
    {
        System.Console.WriteLine("loading boo stuff");
    }
    private ParserModule()
    {
    }
}
