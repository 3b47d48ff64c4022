/*
 * Subclasses the generated parser base so that Calculate returns a fixed offset plus s applied to
 * t scaled by 0.01.
 */
#pragma warning disable 219, 114

using System;
using Superpower;
using Superpower.Model;
using System.Linq.Expressions;
using Parameter = System.Linq.Expressions.ParameterExpression;
using Label = System.Linq.Expressions.LabelTarget;
using static Talnetec.Core.ReservedWords;
using static System.Linq.Expressions.Expression;
using static Superpower.Parsers.Numerics;
using static Superpower.Parsers.Character;
using static Superpower.Parsers.Span;
using static Superpower.Parsers.SuggestableParserExtensions;
using static Talnetec.Core.ScriptController;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
#nullable disable

/// <summary>
/// The sum is computed in double and then narrowed to float; for example, a t of 100 passes 1 to s.
/// </summary>
public override float Calculate()
	=> 		(float) (0.001 + s(t*0.01));

public MyClass()
{
}
}
