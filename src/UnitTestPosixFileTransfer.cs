/*
 * Tests POSIX login and Zmodem transfers over the Bluetooth console port. A static console is
 * opened once with its event handler detached. Each test builds a new PosixSession on that port,
 * logs in, and asserts a status of 0 for success or -1 for a rejected login.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;


using CPF.PosixClient;
using CPF;
using System.IO;

namespace CPFUnitTests
{
    [TestClass]
    public class UnitTestPosixFileTransfer
    {
        static BTConsole bt;


        #region Unit Test Methods
        /// <summary>
        /// Static like bt, so each new instance uses the port that the first one opened.
        /// </summary>
        static bool runonce = false;
        [TestMethod]
        public void TestPosixBadLogin()
        {
            InitBT();
            int result = 0;
            
            // create a POSIX session.
            PosixSession newSession = new PosixSession(BTConsole.consolePort);
            newSession.Username = "floatuser";
            newSession.Password = "<bad-password>";   // NOTICE!!! BAD PASSWORD
            Debug.Print("Send the bad login.");
            result = newSession.Login();
            // A wrong password must give -1. The same session is then reused with a wrong username
            // and must also give -1.
            Assert.AreEqual(result, -1);
            // test bad username
            Debug.Print("Sending baduser");
            newSession.Username = "baduser";
            result = newSession.Login();
            Assert.AreEqual(result, -1);
        }

        [TestMethod]
        public void TestPosixZmodemSend()
        {
            int result = 0;
            InitBT();
            PosixSession newSession = new PosixSession(BTConsole.consolePort);
            newSession.Username = "floatuser";
            newSession.Password = "<password>";
            result = newSession.Login();
            Assert.AreEqual(result, 0);
            // The upload runs only after a successful login, and the session is logged out
            // afterward so that the next test can log in again.
            result = newSession.ZModemSendTransaction("\\SD\\graph.pdf");
            Assert.AreEqual(result, 0);
            result = newSession.Logout();
            Assert.AreEqual(result, 0);
            
        }

        [TestMethod]
        public void TestPosixZmodemReceive()
        {
            InitBT();
            int result = 0;

            // delete the file so that we know it was transferred
            try
            {
                // man files always deleted
                if (File.Exists("\\SD\\manifest.txt")) File.Delete("\\SD\\manifest.txt");
            }
            catch
            {

            }
            // create a POSIX session.
            PosixSession newSession = new PosixSession(BTConsole.consolePort);
            newSession.Username = "floatuser";
            newSession.Password = "<password>";
            result = newSession.Login();
            Assert.AreEqual(result, 0);
            // Takes the remote path first and the local directory second.
            result = newSession.ZModemReceiveTransaction("/Users/jdoe/manifest.txt", "\\SD\\");
            Assert.AreEqual(result, 0);
            result = newSession.Logout();
            Assert.AreEqual(result, 0);
        }

        public void InitBT()
        {
            // A later instance skips this block and reuses the port that the first instance
            // opened.
            if (!runonce)
            {
                runonce = true;
                bt = new BTConsole();
                bt.OpenConsolePort();
                bt.detachEventHandler();
            }
        }
        #endregion Unit Test Methods
    }
}
