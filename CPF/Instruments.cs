using System.IO.Ports;
using System.Text;

namespace CPF
{
    /// <summary>
    /// The FLBB fluorometer and backscatter sensor on COM5; the other instruments' ports follow.
    /// </summary>
    public static class FLBB
    {
        static SerialPort port = new SerialPort("COM5", 19200);

        public static void init()
        {
            port.Open();
        }

        // Stops the instrument's sampling.
        public static void sendStopCmd()
        {
            byte[] cmd = Encoding.UTF8.GetBytes("!!!!!\r");
            port.Write(cmd, 0, cmd.Length);
        }
    }

    public static class SBE41
    {
        static SerialPort port = new SerialPort("COM3", 9600);

        public static void init()
        {
            port.Open();
        }
    }

    public static class Elmo
    {
        static SerialPort port = new SerialPort("COM4", 9600);

        public static void init()
        {
            port.Open();
        }
    }

    public static class Optode
    {
        static SerialPort port = new SerialPort("COM6", 9600);

        public static void init()
        {
            port.Open();
        }
    }

    public static class EVK7GPS
    {
        static SerialPort port = new SerialPort("COM7", 9600);

        public static void init()
        {
            port.Open();
        }
    }
}
