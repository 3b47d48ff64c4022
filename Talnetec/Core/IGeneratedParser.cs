/*
 * A contract with four float inputs and a Calculate method that returns a float.
 */
namespace Talnetec.Core
{
	public interface IGeneratedParser
	{
		float T { get; set; }
		float X { get; set; }
		float Y { get; set; }
		float Z { get; set; }

		float Calculate();
	}
}
