/*
 * Command codes run from 0 to 14, with Undefined at -1. The default value zero is therefore Init,
 * not Undefined.
 */
namespace Solbetec.QINSy.SharedFiles.Communication
{
    public enum ChildProcessCommands
    {
        Undefined = -1,
        Init = 0,
        Play = 1,
        Trigger = 2,
        Reset = 3,
        Settings = 4,
        Stop = 5,
        Pause = 6,
        Exit = 7,
        ResultsUpdate = 8,
        RawUpdate = 9,
        Record = 10,
        FixUpdate = 11,
        Split = 12,
        Heartbeat = 13,
        DeviceSettings = 14
    }
}
