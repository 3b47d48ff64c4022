/*
 * A visitor contract with one Visit call for each node of type T.
 */
namespace Talnetec.Core.Collections
{
	public interface IVisitor<T>
	{
		void Visit(T node);
	}
}
