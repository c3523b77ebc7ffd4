/*
 * Checks its inputs before passing the source's chain data, the target and both references on to
 * Module1.ApplyChainOffsets.
 */
using Solbetec.Geodetic;
using Solbetec.QINSy;
using Solbetec.QINSy.SharedFiles.Project;
using System.Runtime.InteropServices;

public class ModuleBridge
{
    // Methods
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe
    public static bool TryProcess(ProcessSource source, ProcessTarget target, ProjectGlobalReference primary, ProjectGlobalReference secondary)
    {
        // A null source, a null target, or a target whose e() returns false makes this return
        // false without any call to Module1.
        if (source == null)
        {
            return false;
        }
        if ((target != null) && target.e())
        {
            return Module1.ApplyChainOffsets(((ChainData*) source.c()), target, primary, secondary);
        }
        return false;
    }
}
