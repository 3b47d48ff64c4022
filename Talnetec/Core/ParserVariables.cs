namespace Talnetec.Core
{
	//! The input variables of a Parser, by the index that Parser.SetVar takes
	public enum ParserVariables
	{
		T = 0,
		X = 1,
		Y = 2,
		Z = 3
	}
}
