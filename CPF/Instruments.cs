using System.IO.Ports;
using System.Text;

namespace CPF
{
    /// <summary>
    /// The FLBB fluorometer and backscatter sensor on COM5.
    /// </summary>
    public static class FLBB
    {
        static SerialPort port;

        public static void init()
        {
            port = new SerialPort("COM5", 19200, Parity.None, 8, StopBits.One);
            port.Open();
        }

        /// <summary>
        /// Stops the instrument's sampling.
        /// </summary>
        public static void sendStopCmd()
        {
            byte[] cmd = Encoding.UTF8.GetBytes("!!!!!\r");
            port.Write(cmd, 0, cmd.Length);
        }
    }
}
