namespace Talnetec.Core
{
    /// <summary>
    /// Every effect is indirectly an implementation of this interface.
    /// </summary>
    /// <typeparam name="T">Output type of the effect</typeparam>
    internal interface IOutput<T>
    {
        /// <summary>
        /// Calculate and return the output of this effect.
        /// </summary>
        /// <param name="unused">FX in type</param>
        /// <returns>Data returned by the effect</returns>
        T GetData(T unused);
    }
}
