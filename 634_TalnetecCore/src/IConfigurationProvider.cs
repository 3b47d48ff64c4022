namespace Talnetec.Core
{
    /// <summary>
    /// Activates all needed system configuration for a class needs. like setting the resolution
    /// that the display will have. Should be implemented for all classes that need to change some configuration
    /// for the initialization of the system or class.
    /// </summary>
    public interface IConfigurationProvider
    {
        void SetConfiguration();
    }
}
