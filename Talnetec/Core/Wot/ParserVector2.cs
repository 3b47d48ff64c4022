/*
 * Pairs two expression parsers as the x and y of a Vector2 that is evaluated at a given time, and
 * converts to and from the text form "x;y".
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics;
using OpenTK;

namespace Talnetec.Core.Wot
{
	[TypeConverter(typeof(ParserVector2TypeConverter))]
	public class ParserVector2 : IWot<Vector2>
	{
		Parser y;
		Parser x;

		[Parameter()]
		public Parser Y {
			get { return y; }
			set { y = value; }
		}
		
		[Parameter()]
		public Parser X {
			get { return x; }
			set { x = value; }
		}

		public ParserVector2(string x, string y)
		{
			X = new Parser(x);
			Y = new Parser(y);
		}
		
		public ParserVector2(string xy)
		{
			// The assert only runs in debug builds. Elsewhere, text without a ';' throws on ab[1],
			// and any parts after the second are ignored.
			string[] ab = xy.Split(';');
			System.Diagnostics.Debug.Assert(ab.Length == 2);
			X = new Parser(ab[0]);
			Y = new Parser(ab[1]);
		}

		public void ConvertFromString(string xy)
		{
			// Updates the existing parsers in place, so anything holding X or Y sees the new
			// statements.
			string[] ab = xy.Split(';');
			System.Diagnostics.Debug.Assert(ab.Length == 2);
			X.ConvertFromString(ab[0]);
			Y.ConvertFromString(ab[1]);
		}

		public string Statement
		{
			get { 
				return String.Format("{0};{1}", X.Statement, Y.Statement);
			}
		}
		
		public Vector2 Get(float time)
		{
			return new Vector2(X.Get(time), Y.Get(time));
		}

		public object this[int index]
		{
			get { 
				// Index 0 is X and index 1 is Y; any other index throws.
				return (new IWot<float>[] { X, Y }) [index];
			}
		}
		
		public override string ToString()
		{
			return String.Format("{0};{1}", X, Y);
		}
	}
}
