using System;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace CPF
{
    /// <summary>
    /// The Iridium modem on COM2. Its lines go into CPF.Program's queue and come back through
    /// processResponse; waitForResponse sends a command and reports its reply.
    /// </summary>
    public static class IModem
    {
        public enum commands { SBDD2, CREG, CSQ, SBDWT, SBDIX, Hangup, RingResponse, Dial }
        public enum CallSpeed { AsynchronousUDIorRDI = 71 }

        public static SerialPort port;
        public static StringBuilder SBDWTMsg = new StringBuilder();
        /// <summary>
        /// What Dial dials after ATD.
        /// </summary>
        public static string dialNumber;
        /// <summary>
        /// False while a call has the port.
        /// </summary>
        public static bool commandMode = true;
        const int timeout = 30000, guardTime = 1100;
        static StringBuilder line = new StringBuilder();
        static bool waiting;
        static commands pending;
        static int result, moStatus;
        static DateTime deadline;

        public static void init()
        {
            if (port != null) return;
            port = new SerialPort("COM2", 19200, Parity.None, 8, StopBits.One);
            port.Open();
            port.DataReceived += new SerialDataReceivedEventHandler(DataReceived);
        }

        /// <summary>
        /// The first call sends the command; later calls give 0 while its reply is awaited, then 1
        /// when it succeeded or below 0 on failure or timeout, after which the next call starts
        /// afresh.
        /// </summary>
        public static int waitForResponse(commands command)
        {
            if (!waiting)
            {
                waiting = true;
                pending = command;
                result = 0;
                moStatus = -1;
                deadline = DateTime.Now.AddMilliseconds(timeout);
                switch (command)
                {
                    case commands.SBDD2: send("AT+SBDD2\r"); break;
                    case commands.CREG: send("AT+CREG?\r"); break;
                    case commands.CSQ: send("AT+CSQ\r"); break;
                    case commands.SBDWT: send("AT+SBDWT=" + SBDWTMsg.ToString()); break;
                    case commands.SBDIX: send("AT+SBDIX\r"); break;
                    case commands.Hangup: send("ATH\r"); break;
                    case commands.Dial: send("ATD" + dialNumber + "\r"); break;
                }
                return 0;
            }
            if (result == 0 && DateTime.Now > deadline) result = -1;
            if (result != 0) waiting = false;
            return result;
        }

        /// <summary>
        /// Takes a line that the modem sent, as CPF.Program.processStructQ hands it on.
        /// </summary>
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

        /// <summary>
        /// "+++" with the guard time before and after, taking the modem from a call's data to its
        /// commands.
        /// </summary>
        public static void sendEscapeSequence()
        {
            Thread.Sleep(guardTime);
            send("+++");
            Thread.Sleep(guardTime);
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

        /// <summary>
        /// Queues each line; after CONNECT it leaves what follows in the port for the call.
        /// </summary>
        static void DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            while (commandMode && port.BytesToRead > 0)
            {
                char c = (char)port.ReadByte();
                if (c != '\r' && c != '\n') line.Append(c);
                else if (line.Length > 0)
                {
                    string text = line.ToString();
                    line.Length = 0;
                    if (text.StartsWith("CONNECT")) commandMode = false;
                    Program.structQueue.Enqueue(new StructQueue.qStruct(StructQueue.Sources.IModem, text));
                }
            }
        }
    }
}
