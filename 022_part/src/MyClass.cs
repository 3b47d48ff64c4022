/*
 * Overrides the generated-parser base so every Calculate call returns the constant six.
 */
using Sprache;

using Talnetec.Core;
using Talnetec.Core.Ast;

using static Talnetec.Core.GrammarParser;

using MyPPAlias = Talnetec.Core.Ast.PrePostOpKind;

public class MyClass : Talnetec.Core.BaseGeneratedParser
{
	public override float Calculate()
	{
		// No input or parsed state is read.
		return 6f;
	}

	public MyClass()
	{
	}
}
