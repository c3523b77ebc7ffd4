namespace Solbetec.IO.Plugin
{
    public enum PluginCommandTypes
    {
        /// <summary>
        /// None is 0, so a default-initialized value reads as None.
        /// </summary>
        None,
        Import,
        Export,
        Operation,
        Settings,
    } //EOF PluginCommandTypes
} //EOF namespace
