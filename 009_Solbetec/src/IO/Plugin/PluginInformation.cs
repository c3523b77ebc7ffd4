namespace Solbetec.IO.Plugin
{
    /// <summary>What a plugin tells about itself (IPlugin.Information).</summary>
    public class PluginInformation
    {
    }

    /// <summary>The commands a plugin offers (IPlugin.Commands).</summary>
    public class PluginCommands
    {
    }
}
