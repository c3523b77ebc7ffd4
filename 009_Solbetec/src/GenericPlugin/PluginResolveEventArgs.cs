/*
 * Handler for plugin resolve notifications; like FailedLoadHandler, it receives no sender.
 */
namespace Solbetec.GenericPlugin
{
    public delegate void ResolveHandler(PluginResolveEventArgs e);
} //EOF namespace
