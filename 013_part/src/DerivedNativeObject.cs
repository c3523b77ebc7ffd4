/*
 * Subclass of NativeObject whose Dispose2 override passes the disposing flag on to the base class
 * unchanged.
 */
using System.Runtime.ExceptionServices;

public class DerivedNativeObject : NativeObject
{
    void Destroy() {}
    void Release() {}

    /// <summary>
    /// Both branches reach the base Dispose2, so cleanup does not depend on the flag.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose2(bool disposing)
    {
        if (disposing)
        {
            base.Dispose2(disposing: true);
            return;
        }
        base.Dispose2(disposing: false);
    }
}
