/*
 * Defines a 24-byte native block: 16 opaque header bytes, then two ints. Assign zeroes both ints
 * before the native init and attach calls, and Release repeats the init call with true.
 */
using System.Runtime.InteropServices;
using Solbetec.Grid.Cube;


[StructLayout(LayoutKind.Sequential, Size = 24)]
unsafe public struct NativeBlock
{
    private fixed byte header[16];
    public int HandleProcId;
    public int MemProcId;

    public static void Assign(NativeBlock* screen, NativeBlock* buff)
    {
        screen->HandleProcId = 0;
        screen->MemProcId = 0;
        Utils.NativeGraphicsContext_ctor(screen, false, 0);
        Utils.NativeGraphicsContext_Attach(screen, buff, 0, uint.MaxValue);
    }
    public static void Release(NativeBlock* screen)
    {
        Utils.NativeGraphicsContext_ctor(screen, true, 0);
    }
}
