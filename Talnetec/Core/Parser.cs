/*
 * Turns an expression string into a compiled C# class and evaluates it as a float, with T, X, Y
 * and Z as inputs. ConvertFromString puts the expression inside a generated MyClass whose
 * Calculate returns it. It then either compiles that class to a DLL under cache/, named by the MD5
 * of the expression, or loads an existing DLL through TypeCache, and evaluates once to catch
 * runtime errors. SetVar and Get(time) pass inputs to the generated instance before Get calls
 * Calculate. After a compile error or a thrown Calculate, Get returns 0 until a later
 * ConvertFromString succeeds. The static MIDI, FFT, spline and vector tables are process-wide
 * state shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Reflection;
using OpenTK;
using System.Diagnostics;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using Talnetec.Core.Wot;

using Talnetec.Core.Engine3d;
using System.Text;
using System.Xml;


namespace Talnetec.Core
{
//! Expression parser/evaluator
[Editor("MiniPlayer.ParserValueEditor, MiniPlayer", typeof(UITypeEditor))]
[TypeConverter(typeof(ParserTypeConverter))]
public sealed class Parser : IWot<float>, ICloneable 
{
	public string Statement {
		get { return statement; }
	}

	public string LastErrorText {
		get { return lastErrorText; }
	}

	/// <summary>
	/// Loaded assemblies keyed by cache file path, so each cached DLL is loaded once per process;
	/// only the branch that finds an existing file fills it.
	/// </summary>
	static Dictionary<string, Assembly> TypeCache = new Dictionary<string, Assembly>();
	static TraceSource log = Logger.get("parser");
	string statement;
	bool isAnimated;
	IGeneratedParser generatedInstance;
	/// <summary>
	/// Set once Calculate throws; Get then returns 0 without calling Calculate again until a
	/// successful ConvertFromString clears it.
	/// </summary>
	bool generatedInstanceFail = false;
	string lastErrorText = "Uninitialized";

	#region MIDI

	//! MIDI scripting data
	public static Dictionary<int, int>[] MidiData = new Dictionary<int, int>[16];

	/// <summary>
	/// One dictionary per index 0-15, like MidiData, created in the static constructor.
	/// </summary>
	public static Dictionary<int, int>[] MidiNotes = new Dictionary<int, int>[16];

	#endregion

	#region FFT

	//! Last fft analysis  
	public static readonly float[,] FftBar = new float[32, 32];

	#endregion

	private static Dictionary<string, FloatAnimation> splines = new Dictionary<string, FloatAnimation>();
	private static Dictionary<string, Vector3> globalVectors = new Dictionary<string, Vector3>();

	#region Utils

	public static Dictionary<string, Vector3> GlobalVectors
	{
		get { return globalVectors; }
	}

	public static Dictionary<string,FloatAnimation> Splines
	{
		get { return splines; }
	}

	#endregion

	#region Constructors

	/// <summary>
	/// Gives every MIDI slot an empty dictionary so the arrays never hold null, and sets all 32×32
	/// FFT bars to 0.5.
	/// </summary>
	static Parser()
	{
		// Midi
		for (int i = 0; i < 16; i++) {
			MidiData[i] = new Dictionary<int, int>();
			MidiNotes[i] = new Dictionary<int, int>();
		}

		// FFT
		for (int j = 0; j < 32; j++) {
			for (int i = 0; i < 32; i++) {
				FftBar[i, j] = 0.5f;
			}
		}
	}

	/// <summary>
	/// Wraps each spline's own ToXml output in a &lt;spline name="..."&gt; element, all inside one
	/// &lt;splines&gt; element.
	/// </summary>
	public static string SplinesToXml()
	{
		StringBuilder b = new StringBuilder();
		b.AppendLine("<splines>");
		foreach(var item in Splines) {
			b.AppendFormat("<spline name=\"{0}\">", item.Key);
			b.AppendLine();
			b.Append(item.Value.ToXml());
			b.AppendFormat("</spline>", item.Key);
			b.AppendLine();
		}
		b.AppendLine("</splines>");
		return b.ToString();
	}
	
	/// <summary>
	/// Builds a fresh FloatAnimation from one &lt;spline&gt; node, one keyframe per child; a child
	/// without any of the x, y, t, c or b attributes, a comment included, makes GetNamedItem return
	/// null and the load throws.
	/// </summary>
	public static void LoadSplines(XmlNode splinesNode)
	{
		FloatAnimation spline = new FloatAnimation();
		foreach(XmlNode node in splinesNode.ChildNodes) {
			log.TraceInformation(node.ToString());
			// Convert.ToSingle uses the current culture, so the decimal separator in the XML must
			// match it.
			float x = Convert.ToSingle(node.Attributes.GetNamedItem("x").InnerText);
			float y = Convert.ToSingle(node.Attributes.GetNamedItem("y").InnerText);
			float t = Convert.ToSingle(node.Attributes.GetNamedItem("t").InnerText);
			float ci = Convert.ToSingle(node.Attributes.GetNamedItem("c").InnerText);
			float b = Convert.ToSingle(node.Attributes.GetNamedItem("b").InnerText);

			Keyframe keyframe = new Keyframe(x, y);
			keyframe.Tension = t;
			keyframe.Continuity = ci;
			keyframe.Bias = b;
			spline.Add(keyframe, true);
		}

		// Replaces any spline already stored under the same name.
		Parser.Splines[splinesNode.Attributes.GetNamedItem("name").InnerText] = spline;

	}

	#endregion

	//! Gets/Sets the statement
	public float Constant
	{
		// Only valid when the statement is a plain number; the invariant culture reads "1.5" the
		// same in every locale, and any other text throws FormatException.
		get
		{
			return float.Parse(Statement, System.Globalization.CultureInfo.InvariantCulture);
		}
		// Goes through ConvertFromString, so even a constant gets a compiled or cached assembly.
		set
		{
			ConvertFromString(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	//! Gets whether the parser is animated
	public bool IsAnimated
	{
		get
		{
			return isAnimated;
		}
	}

	public void ConvertFromString(string value)
	{
		statement = value;
		float result;
		// A statement that parses as a number counts as constant, and SetVar and Get(time) then
		// leave the inputs untouched.
		isAnimated = !float.TryParse(statement, out result);
		// The same expression text always maps to the same file name, so a given expression is
		// compiled once and its DLL reused on later runs.
		string filename = "cache/" + Util.MD5(value) + ".dll";
		try {
			Assembly a;
			if (!Kak.Exists(filename)) {
				if (!Directory.Exists(Kak.DemoDir + "cache")) {
					Directory.CreateDirectory(Kak.DemoDir + "cache");
				}
				a = compileToFile(value, filename);
			}
			else {
				if (!TypeCache.ContainsKey(filename)) {
					TypeCache[filename] = Util.LoadAssembly(filename);
				}
				a = TypeCache[filename];
			}
			// The generated source declares MyClass outside any namespace, so the bare name finds
			// it.
			Type t = a.GetType("MyClass");
			generatedInstance = (IGeneratedParser)Activator.CreateInstance(t);
			lastErrorText = string.Empty;
			generatedInstanceFail = false;
		}
		catch (CompileFailException e) {
			generatedInstance = null;
			this.lastErrorText = e.Message;
		}
		// test validity
		Get();
	}

	//! Creates a new math Parser from a given expression string
	public Parser(string value)
	{
		ConvertFromString(value);
	}

	Assembly compileToFile(string value, string filename)
	{
		// Single quotes become double quotes, so an expression can write C# string literals with
		// '.
		value = value.Replace('\'', '"');
		// The expression is pasted verbatim into the return statement, e.g. "t*2" yields return
		// (float) (t*2);.
		string gen = @"
using Talnetec.Core;
using System.Collections;
using System;
	public class MyClass : BaseGeneratedParser {
	public override float Calculate() { 
		return (float) (" + value + ");}};";

		CSharpCodeProvider codeGenerator = new CSharpCodeProvider();                                                            // code generator
		CodeDomProvider codeProvider = CodeDomProvider.CreateProvider("CSharp");                                                // code provider
		CompilerParameters codeParameters = new CompilerParameters();                                                           // code parameters
		// Written straight to the cache path ConvertFromString checks, so the next parser with the
		// same text skips compiling.
		codeParameters.OutputAssembly = Kak.DemoDir + filename;
		codeParameters.ReferencedAssemblies.Add("Talnetec.Core.dll");
		codeParameters.ReferencedAssemblies.Add("OpenTK.dll"); // g() returns an OpenTK.Vector3
		CompilerResults results = codeProvider.CompileAssemblyFromSource(codeParameters, gen);

		// All compiler errors are joined, logged and thrown as CompileFailException, whose message
		// ConvertFromString stores as LastErrorText.
		if (results.Errors.HasErrors) {
			string failedMessage = "";
			foreach (CompilerError CompErr in results.Errors) failedMessage += CompErr.ToString() + Environment.NewLine;
			log.TraceEvent(TraceEventType.Error, 35190, failedMessage);
			log.TraceInformation(failedMessage);
			throw new CompileFailException(failedMessage);
		}

		generatedInstanceFail = false;
		return results.CompiledAssembly;
	}

	//! Sets one of the input variables
	/*
	 * T:0
	 * X:1
	 * Y:2
	 * Z:3
	 */
	public void SetVar(int index, float val)
	{
		// Ignored without an instance or for a constant statement; otherwise indices map through
		// ParserVariables and any unmatched index throws.
		if (generatedInstance == null) {
			return;
		}
		if (!isAnimated) {
			return;
		}
		switch ((ParserVariables)index) {
			case ParserVariables.T:
				generatedInstance.T = val;
				break;
			case ParserVariables.X:
				generatedInstance.X = val;
				break;
			case ParserVariables.Y:
				generatedInstance.Y = val;
				break;
			case ParserVariables.Z:
				generatedInstance.Z = val;
				break;
			default:
				throw new Error("out of bounds");
		}
	}

	//! Sets an input variable by its name: 't', 'x', 'y' or 'z'
	public void SetVar(char name, float val)
	{
		// 't' gives 0, 'x' 1, 'y' 2, 'z' 3; any other character, uppercase included, gives -1 and
		// is passed on unchanged.
		SetVar("txyz".IndexOf(name), val);
	}

	//! Gets the value for the parser
	public float Get()
	{
		// Once Calculate has thrown, every call returns 0 and LastErrorText keeps that exception's
		// message.
		if ((generatedInstance == null) || (generatedInstanceFail == true)) {
			return 0;
		}
		float result = 0;
		try {
			result = generatedInstance.Calculate();
		}
		catch (Exception e) {
			generatedInstanceFail = true;
			lastErrorText = e.Message;
		}
		return result;
	}

	//! Gets the value for the parser given an input variable
	public float Get(float time)
	{
		if ((generatedInstance == null) || (generatedInstanceFail == true)) {
			return 0;
		}
		// A constant ignores time.
		if (isAnimated) {
			generatedInstance.T = time;
		}
		return Get();
	}

	public float LowLimit;
	public float HighLimit;

	//! Updates the highest and lowest values after evaluating the parser over a range of 0...1
	public void UpdateLimits()
	{
		// Starting from opposite extremes lets the first sample set both limits; steps of 0.005
		// give about 200 evaluations across 0..1.
		LowLimit = float.MaxValue;
		HighLimit = float.MinValue;
		// scan from 0 .. 1
		for (float time = 0; time <= 1; time += 0.005f) {
			float y = Get(time);
			LowLimit = Math.Min(LowLimit, y);
			HighLimit = Math.Max(HighLimit, y);
		}
		// make sure we're not dividing by 0. If that's the case, increase them with 1
		if (LowLimit == HighLimit) {
			LowLimit -= 1;
			HighLimit += 1;
		}
	}

	/// <summary>
	/// Maps x in 0..1 across w and y between the limits upside down into h: with limits 0..2, y 0.5
	/// and h 100 the result is 75.
	/// </summary>
	private PointF toPixels(float x, float y, float w, float h)
	{
		float _x = x * w;
		float bounding = Math.Abs(HighLimit - LowLimit);
		y = (y - LowLimit);
		float _y = h - (y / bounding) * h;
		return new PointF(_x, _y);
	}

	//! Draws a graphical preview of the parser
	public void DrawPreview(Graphics g, Rectangle bounds)
	{
		// Solid red marks an expression that failed to compile or threw.
		if ((generatedInstance == null) || (generatedInstanceFail == true)) {
			g.FillRectangle(Brushes.Red, bounds);
			return;
		}

		float bounding;

		UpdateLimits();

		bounding = Math.Abs(HighLimit - LowLimit);

		PointF prevP = new PointF();
		bool isFirst = true;


		for (int h = bounds.Left; h < bounds.Right; h++) {

			// Each pixel column samples the expression at its fraction of the width, e.g. column
			// 50 of a 100-pixel box samples time 0.5.
			float X = (h - bounds.Left) / (float)bounds.Width;
			float res = Get(X);
			res -= LowLimit;
			var Y = (float)Math.Round(bounds.Height - (res / bounding) * bounds.Height);
			PointF now = new PointF(h, Y);
			// The first point joins itself, so no line runs in from the default (0, 0).
			if (isFirst) {
				prevP = now;
				isFirst = false;
			}
			// An OverflowException while drawing one segment is ignored so the rest of the curve
			// still draws.
			try {
				g.DrawLine(Pens.Red, prevP, now);
			}
			catch (OverflowException) {
			}


			prevP = now;

		}
	}

	public override string ToString()
	{
		return statement;
	}

	public override bool Equals(object obj)
	{
		// Equality is by statement text only, matching GetHashCode.
		return (obj is Parser && statement == ((Parser)obj).Statement);
	}

	public override int GetHashCode()
	{
		return Statement.GetHashCode();
	}

	#region IIndexContainer implementation

	/// <summary>
	/// Every index returns this same parser.
	/// </summary>
	public object this[int index]
	{
		get
		{
			return this;
		}
	}

	#endregion

	#region ICloneable implementation

	/// <summary>
	/// Rebuilt from the statement, reusing the cached DLL for that text, so the clone gets its own
	/// generated instance and inputs.
	/// </summary>
	public object Clone()
	{
		return new Parser(statement);
	}

	#endregion
}

}
