using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace IOTester
{
    public partial class Port
    {
        /// <summary>
        /// OK in the properties dialog for a TCP client or server, UDP or UDP multicast port. False
        /// keeps the dialog open: the address is taken, or the link does not open.
        /// </summary>
        public bool SetProperties(string type, string name, string ip, int port, int bindPort, bool termChar, sbyte cTerm)
        {
            bool isValid = true;
            if (OnCheckAddress != null)
                OnCheckAddress(type, ip, port, ref isValid);
            if (!isValid)
            {
                MessageBox.Show(ip + ":" + port + " is already used by another port.", "Connection failed", MessageBoxButtons.OK);
                return false;
            }

            SetPortName(name);
            if (!ConnectNetwork(type, ip, port, bindPort, termChar, cTerm))
                return false;

            m_display.EnableBaudRateCmbBox(false);
            m_display.UpdateDisplay(name, m_ioconnection.GetAddress());
            PropertiesAccepted();
            return true;
        }

        /// <summary>
        /// OK in the properties dialog for a serial port. False keeps the dialog open when the port
        /// does not open.
        /// </summary>
        public unsafe bool SetProperties(string name, string comport, int baudrate, int databits, Parity parity, int stopbits,
                                         bool bTermChar, sbyte cTermChar, bool bDtr, bool bRts, bool bXOnXOff)
        {
            SetPortName(name);
            try
            {
                ConnectSerial(comport, baudrate, databits, parity, stopbits, bTermChar, cTermChar, bDtr, bRts, bXOnXOff);
            }
            catch (Exception exception)
            {
                // SerialPort.Open: the port is missing, busy or not a serial device.
                MessageBox.Show(comport + ": " + exception.Message, "Connection failed", MessageBoxButtons.OK);
                return false;
            }

            m_display.EnableBaudRateCmbBox(true);
            m_display.UpdateDisplay(name, comport, &baudrate, &databits, parity, &stopbits);
            PropertiesAccepted();
            return true;
        }

        /// <summary>
        /// The dialog's handlers come off again, as CancelProperties does, so the next opening adds
        /// them once.
        /// </summary>
        private void PropertiesAccepted()
        {
            properties.PrevLocation = properties.Location;
            properties.OnConnectNetwork -= new PropertiesForm.connectNetworkHandler(SetProperties);
            properties.OnConnectSerial -= new PropertiesForm.connectSerialHandler(SetProperties);
            properties.OnCancel -= new PropertiesForm.cancelHandler(CancelProperties);
            m_display.UpdateStatusBar("Connected");
        }

        /// <summary>
        /// Toggles the link: a connected port closes it, a disconnected one opens it again with the
        /// settings the connection kept.
        /// </summary>
        public void Disconnect()
        {
            if (m_ioconnection == null)
                return;

            if (connected)
            {
                StopThreads();
                m_ioconnection.Disconnect();
                connected = false;
                m_display.UpdateStatusBar("Disconnected");
                return;
            }

            // StartThreads attaches these again.
            m_ioconnection.OnMessageReceived -= new IOConnection.messageReceivedHandler(m_display.MessageReceived);
            m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_display.MessageRead);
            m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_ioconnection.QueueMessage);
            try
            {
                if (!m_ioconnection.Open())
                    return;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Connection failed", MessageBoxButtons.OK);
                return;
            }
            StartThreads();
            m_display.UpdateStatusBar("Connected");
        }

        /// <summary>
        /// Ends the read and send loops before their link closes. On a closed link a loop throws
        /// without pause, and Mono aborts a thread that is throwing only by crashing.
        /// </summary>
        private void StopThreads()
        {
            foreach (Thread thread in new Thread[] { listenThread, sendThread })
            {
                if (thread != null && thread.IsAlive)
                {
                    thread.Abort();
                    thread.Join(1000);
                }
            }
        }

        /// <summary>
        /// The baud rate box of a serial port's window: the open port takes the new rate at once.
        /// </summary>
        public unsafe void ChangeBaudRate(int nBaudRate)
        {
            SerialIO serial = m_ioconnection as SerialIO;
            if (serial == null)
                return;

            serial.baudRate = nBaudRate;
            if (serial.serialPort != null && serial.serialPort.IsOpen)
                serial.serialPort.BaudRate = nBaudRate;

            int dataBits = serial.dataBits;
            int stopBits = serial.stopBits;
            m_display.UpdateDisplay(m_name, serial.comPort, &nBaudRate, &dataBits, serial.parity, &stopBits);
        }

        /// <summary>
        /// Ends this port's recording: the recorder writes what is queued, then the file closes.
        /// </summary>
        public void StopRecording()
        {
            if (m_recordData == null)
                return;

            m_display.OnKeyboardMessage -= new Display.keyboardMessageHandler(m_recordData.QueueMessage);
            if (m_ioconnection != null)
                m_ioconnection.OnMessageReceived -= new IOConnection.messageReceivedHandler(m_recordData.QueueMessage);

            m_recordData.recording = false;
            m_recordData.writeEvent.Set();
            if (recordThread != null && !recordThread.Join(1000))
                recordThread.Abort();
            m_recordData.Dispose();
            m_recordData = null;
        }
    }
}
