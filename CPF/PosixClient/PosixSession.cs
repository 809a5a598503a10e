using System;
using System.IO.Ports;
using System.Text;
using CPF.FileTransfer;

namespace CPF.PosixClient
{
    /// <summary>
    /// A login session on a POSIX host at the far end of a serial port, with ZMODEM transfers.
    /// </summary>
    public class PosixSession
    {
        public string Username, Password, LoginPrompt = "login: ", PasswordPrompt = "Password: ", CommandPrompt = "$ ";
        SerialPort port;

        public PosixSession(SerialPort port)
        {
            this.port = port;
        }

        // 0 at the command prompt; -1 when the host refuses or no prompt comes.
        public int Login()
        {
            // An empty name makes the host ask again.
            send("\r");
            if (waitFor(LoginPrompt, null) != 0) return -1;
            send(Username + "\r");
            if (waitFor(PasswordPrompt, null) != 0) return -1;
            send(Password + "\r");
            return (waitFor(CommandPrompt, LoginPrompt) == 0) ? 0 : -1;
        }

        public int Logout()
        {
            send("exit\r");
            return waitFor(LoginPrompt, null);
        }

        public int SendCommand(string command)
        {
            send(command);
            return waitFor(CommandPrompt, null);
        }

        // Sends a file to the host's rz, which the sender starts.
        public int ZModemSendTransaction(string localPath)
        {
            ZmodemSender sender = new ZmodemSender(port, localPath);
            while (sender.doTasks()) ;
            return (waitFor(CommandPrompt, null) == 0 && sender.Succeeded) ? 0 : -1;
        }

        // Fetches a file from the host's sz, saving it under localPrefix.
        public int ZModemReceiveTransaction(string remotePath, string localPrefix)
        {
            send("sz " + remotePath + "\r");
            ZmodemReceiver receiver = new ZmodemReceiver(port, true);
            receiver.filePrefix = localPrefix;
            while (receiver.doTasks()) ;
            return (waitFor(CommandPrompt, null) == 0 && receiver.Succeeded) ? 0 : -1;
        }

        void send(string text)
        {
            byte[] buf = Encoding.UTF8.GetBytes(text);
            port.Write(buf, 0, buf.Length);
        }

        // 0 when the text comes, 1 when the other text comes first, -1 when neither comes in time.
        int waitFor(string text, string other)
        {
            string seen = "";
            port.ReadTimeout = 10000;
            try
            {
                while (!seen.EndsWith(text))
                {
                    seen += (char)port.ReadByte();
                    if (other != null && seen.EndsWith(other)) return 1;
                }
                return 0;
            }
            catch (TimeoutException)
            {
                return -1;
            }
        }
    }
}
