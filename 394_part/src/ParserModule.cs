/*
 * Entry-point holder whose constructor is private; Main only prints a startup message.
 */
using System;
using System.Runtime.CompilerServices;

using Talnetec.Core;

[CompilerGlobalScope()]
public sealed class ParserModule {
    private ParserModule() {
    }
    private static void Main(string[] argv) {
        Console.WriteLine("loading boo stuff");
    }
}
