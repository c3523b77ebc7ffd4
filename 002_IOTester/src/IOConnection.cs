/*
 * Abstract base for an IO connection that queues outgoing messages and notifies subscribers of
 * incoming ones. QueueMessage adds a message to a queue under a lock on that queue, then signals
 * an auto-reset event so a sending loop can wake and drain the queue. Received messages reach
 * subscribers through raise_OnMessageReceived. The class also stores line settings: termination
 * character, DTR, RTS and XON/XOFF. The virtual connection methods do nothing in the base, or
 * return fixed values.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Threading;

namespace IOTester
{
    /// <summary>
    /// IOConnection
    /// General IO connection class that is used by IO
    /// </summary>
    public abstract class IOConnection : IDisposable
    {
        /// <summary>
        /// Handlers run on whatever thread calls raise_OnMessageReceived.
        /// </summary>
        public event messageReceivedHandler OnMessageReceived;

        /// <summary>
        /// QueueMessage locks on this queue object itself, so any code draining it must lock the
        /// same object. Replacing the queue through outputmessages changes which object later locks
        /// use.
        /// </summary>
        private Queue<IOMessage> m_outputmessages = new Queue<IOMessage>();
        /// <summary>
        /// One Set releases one waiter and then resets. Several Sets made before a waiter wakes
        /// count as one signal, so a waiter should drain every queued message each time it wakes.
        /// </summary>
        private AutoResetEvent m_sendEvent;

        private int m_portID;

        /// <summary>
        /// The constructor sets this to an empty array, not null, so length checks work before any
        /// data arrives.
        /// </summary>
        protected byte[] m_FragmentedMessage;

        /// <summary>
        /// Being an sbyte, it holds only values from -128 to 127. The default is '\n', which is 10.
        /// </summary>
        protected sbyte m_cTerminationChar;
        protected bool m_bUseTerminationChar;
        private bool m_dtr;
        private bool m_rts;
        private bool m_xOnXOff;

        public sbyte cTerminationChar
        {
            get { return m_cTerminationChar; }
            set { m_cTerminationChar = value; }
        }
        public bool bUseTerminationChar
        {
            get { return m_bUseTerminationChar; }
            set { m_bUseTerminationChar = value; }
        }

        public bool m_bUseDtr
        {
            get { return m_dtr; }
            set { m_dtr = value; }
        }
        public bool m_bUseRts
        {
            get { return m_rts; }
            set { m_rts = value; }
        }
        public bool m_bXOnXOff
        {
            get { return m_xOnXOff; }
            set { m_xOnXOff = value; }
        }

        public delegate void messageReceivedHandler(IOMessage m);

        public IOConnection()
        {
            m_outputmessages.Clear();
            m_sendEvent = new AutoResetEvent(false);
            m_FragmentedMessage = new byte[0];

            m_bUseTerminationChar = false;
            // The default newline has no effect until m_bUseTerminationChar is set to true.
            m_cTerminationChar = (sbyte)'\n';
        }

        protected void raise_OnMessageReceived(IOMessage m)
        {
            // The delegate is copied to a local so that a handler removed between the null check
            // and the call cannot cause a null invocation.
            messageReceivedHandler handler = OnMessageReceived;
            if (handler != null)
            {
                handler(m);
            }
        }

        private void CleanUp()
        {
        }

        public void QueueMessage(IOMessage m)
        {
            lock (m_outputmessages)
            {
                m_outputmessages.Enqueue(m);
            }

            //set the message handle so that the queue is checked.
            m_sendEvent.Set();
        }

        public virtual void Send()
        {
        }

        public virtual void SendData(IOMessage message)
        {

        }

        public virtual void GetData()
        {
        }

        public virtual void Disconnect()
        {
        }

        public virtual bool Reconnect()
        {
            return false;
        }

        public virtual void SetTermChar(bool bTermChar, sbyte cTermChar)
        {
            m_bUseTerminationChar = bTermChar;
            m_cTerminationChar = cTermChar;
        }

        public virtual void SetDtr(bool bDtr)
        {
            m_bUseDtr = bDtr;
        }

        public virtual void SetRts(bool bRts)
        {
            m_bUseRts = bRts;
        }

        public virtual void SetXOnXOff(bool bXOnXOff)
        {
            m_bXOnXOff = bXOnXOff;
        }

        public virtual string GetAddress()
        {
            return null;
        }

        public virtual void SetProperties(string comport, int baudrate, int databits, Parity parity, int stopbits, bool bDtr, bool bRts, bool bXOnXOff)
        {
        }

        public virtual void SetProperties(string dstIp, int dstPort, int srcPort)
        {
        }

        /// <summary>
        /// The base version reports success without opening anything.
        /// </summary>
        public virtual bool Open()
        {
            return true;
        }

        public virtual void Close()
        {
        }

        /// <summary>
        /// protected implementation of Dispose pattern.
        /// </summary>
        /// <param name="disposing">true: safe to free managed resources</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                //Dispose managed resources
                this.CleanUp();
            }
        }
        //Implement IDisposable
        /// <summary>
        /// Public implementation of Dipsose pattern callable by consumers
        /// </summary>
        public void Dispose()
        {
            //Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Prevents a finalizer from running for an object that has already been disposed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// QueueMessage signals whichever event is current, so swapping it here redirects later
        /// wake-ups.
        /// </summary>
        public AutoResetEvent sendEvent { set { m_sendEvent = value; } get { return m_sendEvent; } }
        public Queue<IOMessage> outputmessages { set { m_outputmessages = value; } get { return m_outputmessages; } }
        public int portID
        {
            set { m_portID = value; }
            get { return m_portID; }
        }
    }
}
