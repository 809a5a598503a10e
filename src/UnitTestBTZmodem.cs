/*
 * Runs Zmodem file transfers over the Bluetooth console port in both directions. A static console
 * is opened once and its event handler is detached. The sender or receiver then owns the raw port,
 * and each transfer is pumped until it reports that it is done.
 */
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Zmodem;


namespace CPFUnitTests
{
    [TestClass]
    public class UnitTestBTZmodem
    {

        static bool runonce = false;
        static CPF.BTConsole bt;


        #region Unit Test Methods

        [TestMethod]
        public void TestBlueToothZmodemSend()
        {
            InitBT();
            // Detaches again on every test, because InitBT detaches only on its first call.
            bt.detachEventHandler();
            byte[] buf;
            buf = Encoding.UTF8.GetBytes("ARGH");
            CPF.BTConsole.consolePort.Write(buf, 0, buf.Length);

            CPF.FileTransfer.ZmodemSender zmodemsend = new CPF.FileTransfer.ZmodemSender(CPF.BTConsole.consolePort, "\\SD\\graph.pdf");

            // run transfer
            while (zmodemsend.doTasks());

        }

        [TestMethod]
        public void TestBlueToothZmodemReceive()
        {
            InitBT();
            bt.detachEventHandler();
     
            
            CPF.FileTransfer.ZmodemReceiver zmodemreceive = new CPF.FileTransfer.ZmodemReceiver(CPF.BTConsole.consolePort, true);
            // save the file
            zmodemreceive.filePrefix = "\\SD\\";

            // run transfer
            while (zmodemreceive.doTasks()) ;
        }

        public void InitBT()
        {
            if (!runonce)
            {
                runonce = true;
                bt = new CPF.BTConsole();
                bt.OpenConsolePort();
                bt.detachEventHandler();
            }
        }
        #endregion Unit Test Methods
    }
}
