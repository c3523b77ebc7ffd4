using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;

namespace IOTester
{
    public partial class IOTest
    {
        /// <summary>
        /// File>New: a port with the next id, its window and its properties dialog. The port is
        /// kept only when the dialog connects it; otherwise the port and its window are dropped.
        /// </summary>
        public bool OpenNewPort()
        {
            Port port = new Port(this.m_portIDindex);
            port.OnSendDisplay += new Port.sendDisplayHandler(this.SendDisplayToMainForm);
            port.OnCheckAddress += new Port.checkAddressHandler(this.ValidAddress);
            port.CreateDisplay();

            List<string> lCmbItems = new List<string>();
            this.TrimCmbBoxItems(ref lCmbItems);
            port.properties.SetCmbBox(ref lCmbItems);
            port.properties.propSerialList = lCmbItems;

            if (!port.OpenProperties())
            {
                port.Dispose();
                this.raise_OnCloseDisplay(port.display);
                return false;
            }

            this.m_ports.Add(port);
            ++this.m_portIDindex;
            this.WirePort(port);
            this.raise_OnPortAdded();
            return true;
        }

        /// <summary>
        /// A port joins the list (File>New or an import): its window's close and disconnect, and
        /// its redirection and serial-port changes, come here.
        /// </summary>
        private void WirePort(Port port)
        {
            port.display.OnClosePort += new Display.closePortHandler(this.ClosePort);
            port.display.OnDisconnectPort += new Display.disconnectPortHandler(this.DisconnectPort);
            port.OnUpdateRedirections += new Port.updateRedirectionsHandler(this.UpdateRedirections);
            port.OnUpdateComPort += new Port.updateComPortHandler(this.UpdateComPorts);
            port.OnUpdateSerialPort += new Port.updateSerialPortHandler(this.SetSerialPortAvailability);
            port.OnUpdateSerialPortList += new Port.updateSerialPortListHandler(this.UpdateSerialPortAvailabilityList);
        }

        /// <summary>
        /// A port window was closed: its port leaves the list and its link closes.
        /// </summary>
        public void ClosePort(int portID)
        {
            Port port = this.GetPort(portID);
            if (port == null)
                return;
            this.m_ports.Remove(port);
            port.Dispose();
            this.raise_OnCloseDisplay(port.display);
        }

        /// <summary>
        /// Gives each port's properties dialog the serial ports that are free now, its own first.
        /// </summary>
        public void UpdateComPorts()
        {
            foreach (Port port in this.m_ports)
            {
                List<string> lCmbItems = new List<string>();
                this.TrimCmbBoxItems(ref lCmbItems);
                SerialIO serial = port.ioconnection as SerialIO;
                if (serial != null && serial.comPort != null && !lCmbItems.Contains(serial.comPort))
                    lCmbItems.Insert(0, serial.comPort);
                port.properties.SetCmbBox(ref lCmbItems);
                port.properties.propSerialList = lCmbItems;
            }
        }

        /// <summary>
        /// Fills the list with the scanned serial ports that are free and not open in a port here,
        /// sorted by name.
        /// </summary>
        public void TrimCmbBoxItems(ref List<string> lCmbItems)
        {
            lCmbItems.Clear();
            foreach (KeyValuePair<string, bool> serialPort in this.m_lSerialPort)
            {
                if (serialPort.Value && !this.addressAlreadyExists(serialPort.Key))
                    lCmbItems.Add(serialPort.Key);
            }
            lCmbItems.Sort();
        }

        /// <summary>
        /// Scans the machine's serial ports: one that opens is free. A port open here is not
        /// touched, so its line settings stay. Progress goes to the worker in percent, and the
        /// result replaces the serial port list.
        /// </summary>
        public void FillComboboxPort(BackgroundWorker worker)
        {
            string[] names = SerialPort.GetPortNames();
            Dictionary<string, bool> serialPorts = new Dictionary<string, bool>();
            for (int index = 0; index < names.Length; index++)
            {
                serialPorts[names[index]] = !this.addressAlreadyExists(names[index]) && CanOpen(names[index]);
                worker.ReportProgress((index + 1) * 100 / names.Length);
            }
            this.m_lSerialPort = serialPorts;
        }

        private static bool CanOpen(string comport)
        {
            try
            {
                using (SerialPort serialPort = new SerialPort(comport))
                    serialPort.Open();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
