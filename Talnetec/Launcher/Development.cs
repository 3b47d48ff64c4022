/*
 * Supplies an IConfigurationProvider whose SetConfiguration call returns immediately, changing no
 * state.
 */
using Talnetec.Core;

namespace Talnetec.Launcher
{
    public class Development : IConfigurationProvider
    {
        public void SetConfiguration()
        {
        }
    }
}
