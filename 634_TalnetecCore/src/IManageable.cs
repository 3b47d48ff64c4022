namespace Talnetec.Core
{
    /// <summary>
    /// interface for ressource manager, so that it can maintain a list of things.
    /// </summary>
    public interface IManageable
    {
        /// <summary>
        /// Name of item
        /// </summary>
        string Key
        { get; set; }

        void PreFork();

        void Load();

        /// <summary>
        /// Initialize after load is complete.
        /// </summary>
        void PostJoin();
    }
}
