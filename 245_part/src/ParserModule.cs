/*
 * The program entry point only prints a loading message, and the private constructor prevents
 * instances.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using Talnetec.Core;

[System.Runtime.CompilerServices.CompilerGlobalScope]
public sealed class ParserModule
{
	private static void Main(string[] argv)
	{
		global::System.Console.WriteLine("loading boo stuff");
	}
	private ParserModule()
	{
	}
}
