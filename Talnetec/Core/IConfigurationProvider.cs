/*
 * A contract for an object that applies its own settings when SetConfiguration is called.
 */
namespace Talnetec.Core
{
	public interface IConfigurationProvider
	{
		void SetConfiguration();
	}
}
