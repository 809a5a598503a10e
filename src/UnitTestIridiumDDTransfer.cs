/*
 * Runs a round trip over an Iridium dial-up POSIX session: connect, log in, upload a local file
 * with Zmodem, then pull a remote manifest back. Each step's status is asserted to be 0 before the
 * next one runs, and the session is disconnected at the end.
 */
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;


using CPF.PosixClient;
using CPF;

namespace CPFUnitTests
{
    [TestClass]
    public class UnitTestIridiumDDTransfer
    {
        static bool runonce = false;
        #region Unit Test Methods

        [TestMethod]
        public void TestIridiumDD_BidirectionalTransfer()
        {
            int result = 0;
            Init();

            IridiumPosixSession xferSession = new IridiumPosixSession();
            xferSession.Username = "testuser";
            xferSession.Password = "<password>";

            // The dial string is passed to Connect as UTF-8 bytes.
            byte[] data = Encoding.UTF8.GetBytes("+15555550100");
            result = xferSession.Connect(data);
            Assert.AreEqual(result, 0);
            result = xferSession.Login();
            Assert.AreEqual(result, 0);
            // Removes any remote copy before the upload; the reply to this command is not checked.
            xferSession.SendCommand("rm graph.pdf\r");
            result = xferSession.ZModemSendTransaction("\\SD\\graph.pdf");
            Assert.AreEqual(result, 0);

            // delete the file so that we know it was transferred
            try
            {
                // man files always deleted
                if(System.IO.File.Exists("\\SD\\manifest.txt"))System.IO.File.Delete("\\SD\\manifest.txt");
            }
            catch
            {

            }

            // Takes the remote file path first and the local destination directory second.
            result = xferSession.ZModemReceiveTransaction( "~/manifest.txt", "\\SD\\");
            Assert.AreEqual(result, 0);
            xferSession.Disconnect();
        }

        #endregion Unit Test Methods
        #region Initialization
        public void Init()
        {
            if (!runonce)
            {
                runonce = true;
                Debug.Print("Initializing Iridium Modem");
                IModem.init();
            }
        }

        public UnitTestIridiumDDTransfer()
        {

        }
        #endregion Initialization
    }
}
