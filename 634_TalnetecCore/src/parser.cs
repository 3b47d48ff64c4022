/*
 * Turns an expression string into compiled code: it is spliced into a Boo class template
 * implementing IParser, compiled to a DLL under cache/ named by the expression's MD5 hash, then
 * loaded by reflection and instantiated. Callers set t, x, y, z and two lookup tables on that
 * instance and call Calculate. A DLL already in the cache is reused without compiling, so an
 * expression compiles once across runs.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.IO;
using Boo.Lang.Compiler.Pipelines;
namespace Talnetec.Core {
public sealed class Parser {

	private string statement;
	private IParser generatedInstance;
	
	public static Hashtable EventChannels = new Hashtable();
	public static Hashtable FftBar = new Hashtable();
	
	public Parser(string value) {
		statement = value;
		string crap="cache/" + md5(value) + ".dll";
		
		if( !Directory.Exists("cache"))
		{
			Directory.CreateDirectory("cache");
		}
		
		if( !File.Exists( crap ))
			compileToFile(value, crap);
		
		// The template names its class MyClass, the type looked up here.
		System.Type type = System.Reflection.Assembly.LoadFrom( crap ).GetType("MyClass");
		generatedInstance = (IParser)Activator.CreateInstance(type);
	}

	private void compileToFile(string value, string filename) {
		BooCompiler c = new BooCompiler();
		// The expression becomes the operand of return in Calculate, so it must be one Boo
		// expression; it may use t, x, y, z, rand, s (sine), c (cosine), i (EventChannels lookup)
		// and f (FftBar lookup). For example s(t)*2 yields return s(t)*2.
		string classCode =
@"
import Talnetec.Core
import System.Collections
import System

class MyClass(IParser):
	rnd as Random = Random()
	t as single = 0
	T as single:
		get:
			return t
		set:
			t = value
			
	x as single = 0
	X as single:
		get:
			return x
		set:
			x = value
	y as single = 0
	Y as single:
		get:
			return y
		set:
			y = value
	z as single = 0
	Z as single:
		get:
			return z
		set:
			z = value
	eventChannels as Hashtable
	EventChannels as Hashtable:
		get:
			return eventChannels
		set:
			eventChannels = value
	fftBar as Hashtable
	FftBar as Hashtable:
		get:
			return fftBar
		set:
			fftBar = value

	def rand(): 
		return rnd.NextDouble()
	def rand(v): 
		return rnd.NextDouble() * v
	def rand(min, max): 
		return rnd.NextDouble() * (max-min) + min
	def s(v): 
		return Math.Sin(v)
	def c(v): 
		return Math.Cos(v)
	def i(v): 
		return eventChannels[v]
	def f(v): 
		return fftBar[v]
	public def Calculate(): 
		return " + value + @"
System.Console.WriteLine(""loading boo stuff"")";

		c.Parameters.Input.Add(new StringInput("parser", classCode));

		c.Parameters.OutputAssembly = filename;
		c.Parameters.Pipeline = new CompileToFile();

		// set ducky to ensure correct runtime typing
		c.Parameters.Ducky = true;
		
		// Referencing the running assembly lets the template import Talnetec.Core and implement
		// IParser.
		c.Parameters.References.Add(Assembly.GetExecutingAssembly());

		CompilerContext ctx = c.Run();

		if (ctx.GeneratedAssembly == null) {
			foreach (CompilerError err in ctx.Errors)
				Console.WriteLine(err);
			throw new Exception("Could not compile statement: [" + value + "]");
		}
	}
		
	private string md5(string input) {
			MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
			// Two lowercase hex digits per hash byte give a 32-character cache file name.
			byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(input));
			StringBuilder sBuilder = new StringBuilder();

			foreach (byte theByte in data) {
					sBuilder.Append(theByte.ToString("x2").ToLower());
			}
			string output = sBuilder.ToString();
			return output;
			
	}
		

	/// <summary>
	/// Indices 0 to 3 select t, x, y and z; any other throws Error.
	/// </summary>
	public void SetVar(int index, float val) {
			switch (index) {
					case 0: generatedInstance.T = (float)val; break; // t variable
					case 1: generatedInstance.X = (float)val; break; // x variable
					case 2: generatedInstance.Y = (float)val; break; // y variable
					case 3: generatedInstance.Z = (float)val; break; // z variable
					default: throw new Error("out of bounds");
			}
	}
 
	public void SetSample(Hashtable a) {
			generatedInstance.EventChannels = a;
	}

	public void SetFftBar(Hashtable a) {
			generatedInstance.FftBar = a;
	}

	public float Calculate() {
			float temp=0;
			
			try {
				// Any exception from the expression is printed with the statement and swallowed,
				// so a failing expression yields 0.
				temp = generatedInstance.Calculate();
			} catch (Exception) {
				Console.WriteLine ("In statement: [" + statement + "]");
			}
			return temp;
	}
}
}
