namespace Solbetec.IO.Plugin
{
    /// <summary>
    /// the interface provides the IPlugin implementation a interface to its host application
    /// </summary>
    public interface IPluginHost
    {
        /// <summary>
        /// registers a plugin in its host application
        /// </summary>
        bool Register(IPlugin plugin);
    } //EOF IPluginHost
} //EOF namespace
