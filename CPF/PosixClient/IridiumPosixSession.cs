using System.Text;
using System.Threading;

namespace CPF.PosixClient
{
    /// <summary>
    /// A PosixSession over an Iridium dial-up call; while the call is up the session has the port.
    /// </summary>
    public class IridiumPosixSession : PosixSession
    {
        public IridiumPosixSession() : base(IModem.port)
        {
        }

        /// <returns>0 on CONNECT; -1 on NO CARRIER, BUSY, ERROR or no answer.</returns>
        public int Connect(byte[] number)
        {
            IModem.dialNumber = Encoding.UTF8.GetString(number, 0, number.Length);
            return (wait(IModem.commands.Dial) == 1) ? 0 : -1;
        }

        // Leaves the call's data, gives the port back to IModem and hangs up.
        public void Disconnect()
        {
            IModem.sendEscapeSequence();
            IModem.commandMode = true;
            wait(IModem.commands.Hangup);
        }

        static int wait(IModem.commands command)
        {
            int result;
            while ((result = IModem.waitForResponse(command)) == 0)
            {
                Program.processStructQ();
                Thread.Sleep(100);
            }
            return result;
        }
    }
}
