using System;
using System.Collections.Generic;
using System.IO.Pipes;
using System.Linq;
using System.Threading;

namespace Solbetec.QINSy.SharedFiles.Communication
{
    /// <summary>
    /// The channel from a parent process to the child it started, named by the parent. The parent
    /// connects to the named pipe of that name (under Mono a Unix socket, /tmp/CoreFxPipe_NAME),
    /// writes one message and reads back one byte once the child has acknowledged it. A received
    /// message goes into the shared block (_Deleted) and sets Ready; setting Acknowledged answers
    /// the parent.
    /// </summary>
    public class IpcChannel
    {
        public enum ChannelSignal
        {
            Ready,
            Acknowledged,
        }

        public readonly SharedBlock _Deleted = new SharedBlock();

        private readonly ManualResetEvent[] signals = { new ManualResetEvent(false), new ManualResetEvent(false) };
        private readonly string name;

        public IpcChannel(string name)
        {
            this.name = name;
            new Thread(this.Listen) { IsBackground = true }.Start();
        }

        /// <summary>Waits up to timeout milliseconds for the signal; true when it is set.</summary>
        public bool a(ChannelSignal signal, uint timeout)
        {
            return this.signals[(int)signal].WaitOne((int)timeout);
        }

        /// <summary>Resets the signal.</summary>
        public void a(ChannelSignal signal)
        {
            this.signals[(int)signal].Reset();
        }

        /// <summary>Sets the signal.</summary>
        public void b(ChannelSignal signal)
        {
            this.signals[(int)signal].Set();
        }

        /// <summary>
        /// Takes the parent's messages one connection at a time, each answered once acknowledged;
        /// the next connection is listened for before the answer goes out.
        /// </summary>
        private void Listen()
        {
            byte[] buffer = new byte[256];
            var pipe = new NamedPipeServerStream(this.name, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
            while (true)
            {
                pipe.WaitForConnection();
                int count = pipe.Read(buffer, 0, buffer.Length);
                if (count > 0)
                {
                    this._Deleted.Add(buffer.Take(count).ToArray());
                    this.b(ChannelSignal.Ready);
                    this.signals[(int)ChannelSignal.Acknowledged].WaitOne();
                    this.a(ChannelSignal.Acknowledged);
                }
                var next = new NamedPipeServerStream(this.name, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
                if (count > 0)
                {
                    pipe.WriteByte(1);
                }
                pipe.Dispose();
                pipe = next;
            }
        }

        /// <summary>The messages received and not yet read, behind a lock.</summary>
        public class SharedBlock
        {
            private readonly List<byte[]> messages = new List<byte[]>();

            internal void Add(byte[] message)
            {
                lock (this.messages)
                {
                    this.messages.Add(message);
                }
            }

            /// <summary>Takes the lock; true when a message waits, else the lock is let go again.</summary>
            public bool c()
            {
                Monitor.Enter(this.messages);
                if (this.messages.Count > 0)
                {
                    return true;
                }
                Monitor.Exit(this.messages);
                return false;
            }

            /// <summary>Takes count messages from the first'th (from 1) out of the block, joined.</summary>
            public void a(uint first, uint count, out byte[] data)
            {
                var taken = this.messages.GetRange((int)first - 1, (int)count);
                this.messages.RemoveRange((int)first - 1, (int)count);
                data = new byte[taken.Sum(m => m.Length)];
                int at = 0;
                foreach (byte[] message in taken)
                {
                    message.CopyTo(data, at);
                    at += message.Length;
                }
            }

            /// <summary>Lets the lock go.</summary>
            public void d()
            {
                Monitor.Exit(this.messages);
            }
        }
    }
}
