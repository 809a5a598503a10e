using System.IO.Ports;
using System.Text;

namespace CPF
{
    /// <summary>
    /// The Bluetooth console on COM1: sends lines, and raises EnqueueItem for each received line
    /// that starts with '$'.
    /// </summary>
    public class BTConsole
    {
        public static SerialPort consolePort;
        public event QueueItem EnqueueItem;
        StringBuilder line = new StringBuilder();

        public void OpenConsolePort()
        {
            if (consolePort != null) consolePort.Close();
            consolePort = new SerialPort("COM1", 115200);
            consolePort.Open();
            consolePort.DataReceived += new SerialDataReceivedEventHandler(DataReceived);
        }

        public void SendLine(StringBuilder text)
        {
            byte[] buf = Encoding.UTF8.GetBytes(text.ToString() + "\r\n");
            consolePort.Write(buf, 0, buf.Length);
        }

        // Stops reading the console so that ZMODEM and login traffic have the port.
        public void detachEventHandler()
        {
            consolePort.DataReceived -= new SerialDataReceivedEventHandler(DataReceived);
        }

        void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            SerialPort port = (SerialPort)sender;
            byte[] buf = new byte[port.BytesToRead];
            int n = port.Read(buf, 0, buf.Length);
            for (int i = 0; i < n; i++)
            {
                if (buf[i] != '\r' && buf[i] != '\n') line.Append((char)buf[i]);
                else if (line.Length > 0)
                {
                    if (line[0] == '$' && EnqueueItem != null) EnqueueItem(new StructQueue.qStruct(StructQueue.Sources.BTConsole, line.ToString()));
                    line.Length = 0;
                }
            }
        }
    }
}
