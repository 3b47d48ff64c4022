/*
 * Entry point that only prints a loading message to the console.
 */
using System;
using Boo.Lang;
using Talnetec.Core;

[System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
public sealed class ParserModule
{
	
	private static void Main(string[] argv)
	{
		System.Console.WriteLine("loading boo stuff");
	}
	
	private ParserModule()
	{
	}
}
