/*
 * Listens on a named IpcChannel on a thread of its own and raises CommandReceived for each command
 * it reads. The constructor opens the channel and starts that thread immediately, so a handler
 * attached later misses any commands that arrived earlier. Every handler runs on the listener
 * thread, not on the caller's thread. Each message is read as bytes, turned into a uint and then
 * mapped to ChildProcessCommands. The loop ends when Stop or Dispose sets the stop flag, or right
 * after an Exit command has been handed to the handlers.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Solbetec.QINSy.SharedFiles.Communication;

public class CommandPump
    : IDisposable
{
    // Fields
    private IpcChannel channel;
    private bool stopRequested;

    // Events
    public event ChildCommandHandler CommandReceived;

    // Methods
    public CommandPump(string channelName)
    {
        this.stopRequested = false;
        this.channel = new IpcChannel(channelName);
        new Thread(new ThreadStart(this.Listen)).Start();
    }

    protected void OnCommandReceived(ChildProcessCommands e)
    {
        ChildCommandHandler handler = this.CommandReceived;
        if (handler != null)
        {
            handler(e);
        }
    }

    public void Stop()
    {
        this.stopRequested = true;
    }

    private void Listen()
    {
        ChildProcessCommands command;
        ChildCommandHandler handler;
        byte[] data = null;
        command = ChildProcessCommands.Undefined;
        while (!this.stopRequested)
        {
            if (this.channel.a(IpcChannel.ChannelSignal.Ready, 250u))
            {
                this.channel.a(IpcChannel.ChannelSignal.Ready);
                if (this.channel._Deleted.c())
                {
                    data = null;
                    this.channel._Deleted.a(1u, 1u, out data);
                    this.channel._Deleted.d();
                    uint num = (uint) ByteMarshaller.a(data, typeof(uint));
                    // Enum.ToObject does no range check, so a uint that matches no named member
                    // still passes through as a numeric ChildProcessCommands value.
                    command = (ChildProcessCommands) Enum.ToObject(typeof(ChildProcessCommands), num);
                    this.channel.b(IpcChannel.ChannelSignal.Acknowledged);
                    handler = this.CommandReceived;
                    if (handler != null)
                    {
                        handler(command);
                    }
                }
            }
            // command keeps its last value from one pass to the next, so once Exit has been
            // received the loop ends even though stopRequested is still false.
            if (command == ChildProcessCommands.Exit)
            {
                break;
            }
        }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void ReleaseResources([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        this.stopRequested = true;
    }

    public void Dispose()
    {
        this.ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    // Nested Types
    public delegate void ChildCommandHandler(ChildProcessCommands command);
}
