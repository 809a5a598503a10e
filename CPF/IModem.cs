using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace CPF
{
    /// <summary>
    /// The Iridium modem on COM2. Its lines reach processResponse through CPF.Program's queue.
    /// </summary>
    public static class IModem
    {
        public enum commands { SBDD2, CREG, CSQ, SBDWT, SBDIX, Hangup, RingResponse, Dial }
        public enum CallSpeed { AsynchronousUDIorRDI = 71 }

        static readonly string[] atCommands = { "AT+SBDD2\r", "AT+CREG?\r", "AT+CSQ\r", "AT+SBDWT=", "AT+SBDIX\r", "ATH\r", "", "ATD" };
        public static SerialPort port;
        public static StringBuilder SBDWTMsg = new StringBuilder();
        public static string dialNumber;
        // False while a call has the port.
        public static bool commandMode = true;
        static StringBuilder line = new StringBuilder();
        static bool waiting;
        static commands pending;
        static int result, moStatus;
        static DateTime deadline;

        public static void init()
        {
            if (port != null) return;
            port = new SerialPort("COM2", 19200);
            port.Open();
            port.DataReceived += new SerialDataReceivedEventHandler(DataReceived);
        }

        /// <summary>
        /// The first call sends the command; later calls give 0 while the reply is awaited, then 1
        /// for success or -1 for failure or timeout, and the next call starts afresh.
        /// </summary>
        public static int waitForResponse(commands command)
        {
            if (!waiting)
            {
                waiting = true;
                pending = command;
                result = 0;
                moStatus = -1;
                deadline = DateTime.Now.AddSeconds(30);
                string extra = (command == commands.SBDWT) ? SBDWTMsg.ToString() : (command == commands.Dial) ? dialNumber + "\r" : "";
                send(atCommands[(int)command] + extra);
                return 0;
            }
            if (result == 0 && DateTime.Now > deadline) result = -1;
            waiting = (result == 0);
            return result;
        }

        public static void processResponse(string text)
        {
            if (!waiting) return;
            if (pending == commands.RingResponse)
            {
                if (text == "RING") result = 1;
            }
            else if (text.StartsWith("+SBDIX:")) moStatus = int.Parse(text.Substring(7).Split(',')[0]);
            else if (text == "OK" && pending != commands.Dial) result = (pending != commands.SBDIX || moStatus >= 0 && moStatus <= 4) ? 1 : -1;
            else if (text.StartsWith("CONNECT")) result = 1;
            else if (text == "ERROR" || text == "NO CARRIER" || text == "BUSY" || text == "NO ANSWER") result = -1;
        }

        // "+++" between guard times: from a call's data back to commands.
        public static void sendEscapeSequence()
        {
            Thread.Sleep(1100);
            send("+++");
            Thread.Sleep(1100);
        }

        public static void SelectBearerServiceType(CallSpeed speed)
        {
            send("AT+CBST=" + (int)speed + ",0,1\r");
        }

        static void send(string text)
        {
            byte[] buf = Encoding.UTF8.GetBytes(text);
            port.Write(buf, 0, buf.Length);
        }

        // Queues each line; after CONNECT it leaves the rest in the port for the call.
        static void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            while (commandMode && port.BytesToRead > 0)
            {
                char c = (char)port.ReadByte();
                if (c != '\r' && c != '\n') line.Append(c);
                else if (line.Length > 0)
                {
                    commandMode = !line.ToString().StartsWith("CONNECT");
                    Program.structQueue.Enqueue(new StructQueue.qStruct(StructQueue.Sources.IModem, line.ToString()));
                    line.Length = 0;
                }
            }
        }
    }
}
