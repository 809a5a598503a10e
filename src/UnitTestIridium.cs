/*
 * Exercises the Iridium modem's AT commands one test at a time. Each test calls a one-time
 * IModem.init and then polls waitForResponse for a command. A result of 0 means keep waiting, so
 * the struct queue is drained and the thread sleeps 100 ms. Any negative result fails the test.
 */
using System.Text;
using System.Threading;
using Microsoft.SPOT;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CPF;

namespace CPFUnitTests
{
    [TestClass]
    public class UnitTestIridium
    {
        static bool runonce = false;

        static UnitTestIridium()
        {
        }

        // All of these use specific SWB numbers which should be changed to environment variables when we have that working
        #region Unit Test Methods

        [TestMethod]
        public void TestIridiumSBDD2()
        {

            Init();
            int result = 0;
            // The do-while sends a request at least once. For example, results of 0, 0 and then 1
            // make three calls and pass, while 0 and then -1 ends the loop and fails.
            do 
            {
                result = IModem.waitForResponse(IModem.commands.SBDD2);
                CPF.Program.processStructQ();
                Thread.Sleep(100);
            } while (result == 0);
            if (result < 0) Assert.Fail("Failed to get response from SBDD2 Message");
        }

        [TestMethod]
        public void TestIridiumCREG()
        {
            Init();
            int result = 0;
            while ((result = IModem.waitForResponse(IModem.commands.CREG)) == 0)
            {
                CPF.Program.processStructQ();
                Thread.Sleep(100);
            }
            if (result < 0) Assert.Fail();
            
        }

        [TestMethod]
        public void TestIridiumCSQ()
        {
            Init();
            int result = 0;
            while ((result = IModem.waitForResponse(IModem.commands.CSQ)) == 0)
            {
                CPF.Program.processStructQ();
                Thread.Sleep(100);
            }
            if (result < 0) Assert.Fail();

        }

        [TestMethod]
        public void TestIridiumSBDWT()
        {
            Init();
            // Stores the text, with its carriage return, for the SBDWT command to write. SBDIX is
            // polled only after SBDWT succeeds, so the session sends the message that was just
            // written.
            IModem.SBDWTMsg = new StringBuilder("UNIT TEST\r");
            int result = 0;
            while ((result = IModem.waitForResponse(IModem.commands.SBDWT)) == 0)
            {
                CPF.Program.processStructQ();
                Thread.Sleep(100);
            }
            if (result < 0) Assert.Fail();

            while ((result = IModem.waitForResponse(IModem.commands.SBDIX)) == 0)
            {
                CPF.Program.processStructQ();
                Thread.Sleep(100);
            }
            if (result < 0) Assert.Fail();
        }

        [TestMethod]
        public void TestIridiumDialNumber()
        {
            Init();
        }

        [TestMethod]
        public void TestIridiumHangup()
        {
            Init();
            // Sends the escape sequence before polling for the hangup response.
            IModem.sendEscapeSequence();
            int result = 0;
            while ((result = IModem.waitForResponse(IModem.commands.Hangup)) == 0)
            {
                CPF.Program.processStructQ();
                Thread.Sleep(100);
            }
            if (result < 0) Assert.Fail();
        }
        #endregion Unit Test Methods


        public void Init()
        {
            // The flag is static, so IModem.init runs once for this class however many test
            // instances are made.
            if(!runonce)
            {
                runonce = true;
                Debug.Print("Initializing Iridium Modem");
                CPF.IModem.init();
            }
        }
    }
}
