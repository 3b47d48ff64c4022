/*
 * A contract for an object that has a string key and a Load call.
 */
namespace Talnetec.Core
{
	public interface IManageable
	{
		string Key { get; set; }

		void Load();
	}
}
