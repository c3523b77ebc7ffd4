/*
 * Declares a fixed set of eighteen command names as a plain int-backed enum with no explicit
 * values.
 */
#pragma warning disable 1591

#pragma warning disable 109

namespace Solbetec.QINSy.SocketCommunication.Editor3D
{
    /// <summary>
    /// Values follow declaration order from 0 (requestIdentification) to 17 (colormapSettings), so
    /// inserting a member shifts every later number.
    /// </summary>
    public enum SocketCommands
    {
        requestIdentification,
        identification,
        connected,
        selectProject,
        projectSelected,
        fileSelection,
        filesSelected,
        newAreaSelection,
        areaSelected,
        modifyAreaSelection,
        lockData,
        checkedArea,
        applicationHidden,
        saveChanges,
        changesSaved,
        requestShutdown,
        shutdownComplete,
        colormapSettings,
    }
}
#pragma warning restore 1591
