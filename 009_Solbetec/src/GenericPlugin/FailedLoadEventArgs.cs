/*
 * Handler for failed-load notifications; it receives only the event arguments, with no sender.
 */
namespace Solbetec.GenericPlugin
{
    public delegate void FailedLoadHandler(FailedLoadEventArgs e);
} //EOF namespace
