/*
 * A value of T that is sampled at a time and has indexed parts.
 */
namespace Talnetec.Core.Wot
{
	public interface IWot<T>
	{
		T Get(float time);

		object this[int index] { get; }
	}
}
