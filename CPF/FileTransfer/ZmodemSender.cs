using System.IO;
using System.IO.Ports;
using System.Text;
using Zmodem;

namespace CPF.FileTransfer
{
    /// <summary>
    /// Sends one file by ZMODEM under what follows the last '\' of its path.
    /// </summary>
    public class ZmodemSender
    {
        ZmodemStream z;
        FileStream file;
        byte[] info;
        bool eofSent;

        // Whether the receiver took the whole file.
        public bool Succeeded { get; private set; }

        public ZmodemSender(SerialPort port, string path)
        {
            file = new FileStream(path, FileMode.Open, FileAccess.Read);
            info = Encoding.UTF8.GetBytes(path.Substring(path.LastIndexOf('\\') + 1) + "\0" + file.Length + " 0\0");
            z = new ZmodemStream(port);
            z.sendText("rz\r");
            z.sendHeader(ZmodemStream.ZRQINIT, 0);
        }

        // Handles the receiver's next header; true while the transfer goes on.
        public bool doTasks()
        {
            switch (z.readHeader())
            {
                case ZmodemStream.ZRINIT:
                    if (eofSent) z.sendHeader(ZmodemStream.ZFIN, 0);
                    else if (info != null)
                    {
                        z.sendHeader(ZmodemStream.ZFILE, 1 << 24);
                        z.sendData(info, info.Length, ZmodemStream.ZCRCW);
                        info = null;
                    }
                    return true;
                case ZmodemStream.ZRPOS:
                    sendFrom(z.headerPos());
                    return true;
                case ZmodemStream.ZSKIP:
                    z.sendHeader(ZmodemStream.ZFIN, 0);
                    return true;
                case ZmodemStream.ZACK:
                    return true;
                case ZmodemStream.ZFIN:
                    z.sendText("OO");
                    Succeeded = eofSent;
                    break;
            }
            file.Close();
            return false;
        }

        void sendFrom(int pos)
        {
            byte[] buf = new byte[1024];
            file.Position = pos;
            z.sendHeader(ZmodemStream.ZDATA, pos);
            do
            {
                int n = file.Read(buf, 0, buf.Length);
                z.sendData(buf, n, file.Position == file.Length ? ZmodemStream.ZCRCE : ZmodemStream.ZCRCG);
            } while (file.Position < file.Length);
            z.sendHeader(ZmodemStream.ZEOF, (int)file.Length);
            eofSent = true;
        }
    }
}
