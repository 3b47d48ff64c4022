/*
 * Holds the program entry point, which only prints a loading message.
 */
using System;
using System.Runtime.CompilerServices;

[CompilerGlobalScope()]
public sealed class ParserModule
{
	private static void Main(string[] argv)
	{
		Console.WriteLine("loading boo stuff");
	}

	private ParserModule()
	{
	}
}
