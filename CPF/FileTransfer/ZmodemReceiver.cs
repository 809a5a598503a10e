using System.IO;
using System.IO.Ports;
using System.Text;
using Zmodem;

namespace CPF.FileTransfer
{
    /// <summary>
    /// Receives the files that a ZMODEM sender sends, each under its own name, after filePrefix
    /// when the receiver is made to use it.
    /// </summary>
    public class ZmodemReceiver
    {
        // ZRINIT's ZF0: full duplex, can receive while writing to the file.
        const int canFdxOvio = 3 << 24;
        public string filePrefix = "";
        ZmodemStream z;
        bool usePrefix;
        FileStream file;
        int pos, len;
        byte[] buf = new byte[8192];

        // Whether a file came whole before the sender ended the session.
        public bool Succeeded { get; private set; }

        public ZmodemReceiver(SerialPort port, bool usePrefix)
        {
            this.usePrefix = usePrefix;
            z = new ZmodemStream(port);
            z.sendHeader(ZmodemStream.ZRINIT, canFdxOvio);
        }

        // Handles the sender's next header; true while the transfer goes on.
        public bool doTasks()
        {
            switch (z.readHeader())
            {
                case ZmodemStream.ZRQINIT:
                    z.sendHeader(ZmodemStream.ZRINIT, canFdxOvio);
                    return true;
                case ZmodemStream.ZFILE:
                    if (z.readData(buf, out len) != ZmodemStream.ZCRCW) break;
                    string name = Encoding.UTF8.GetString(buf, 0, len);
                    file = new FileStream((usePrefix ? filePrefix : "") + name.Substring(0, name.IndexOf('\0')), FileMode.Create);
                    pos = 0;
                    z.sendHeader(ZmodemStream.ZRPOS, 0);
                    return true;
                case ZmodemStream.ZDATA:
                    int end = (file != null && z.headerPos() == pos) ? ZmodemStream.ZCRCG : -1;
                    // Subpackets up to the frame's end; from a bad one, ask again.
                    while (end == ZmodemStream.ZCRCG || end == ZmodemStream.ZCRCQ)
                    {
                        if ((end = z.readData(buf, out len)) < 0) break;
                        file.Write(buf, 0, len);
                        pos += len;
                        if (end == ZmodemStream.ZCRCW || end == ZmodemStream.ZCRCQ) z.sendHeader(ZmodemStream.ZACK, pos);
                    }
                    if (end < 0) z.sendHeader(ZmodemStream.ZRPOS, pos);
                    return true;
                case ZmodemStream.ZEOF:
                    if (file == null || z.headerPos() != pos) return true;
                    file.Close();
                    file = null;
                    Succeeded = true;
                    z.sendHeader(ZmodemStream.ZRINIT, canFdxOvio);
                    return true;
                case ZmodemStream.ZFIN:
                    z.sendHeader(ZmodemStream.ZFIN, 0);
                    return false;
            }
            if (file != null) file.Close();
            Succeeded = false;
            return false;
        }
    }
}
