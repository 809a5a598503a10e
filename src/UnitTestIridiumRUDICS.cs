/*
 * Dials an Iridium RUDICS connection through a POSIX session after selecting the asynchronous
 * bearer type. It then disconnects and polls the modem for a ring and a follow-up hangup response.
 * The test fails once ten attempts have returned neither.
 */
using System.Threading;
using Microsoft.SPOT;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CPF;
using CPF.PosixClient;
using System.Text;

namespace CPFUnitTests
{
    [TestClass]
    public class UnitTestIridiumRUDICS
    {
        static bool runonce = false;
        // All of these use specific SWB numbers which should be changed to environment variables when we have that working
        #region Unit Test Methods

        [TestMethod]
        public void TestIridiumDD_BidirectionalTransfer()
        {
            Init();
            int result = 0;
            IridiumPosixSession xferSession = new IridiumPosixSession();

            xferSession.Username = "testuser";
            xferSession.Password = "<password>";
            xferSession.LoginPrompt = "TODO";
            xferSession.PasswordPrompt = "TODO";
            xferSession.CommandPrompt = "$ ";
            // The bearer type is selected and given a second to settle, and the queue is drained,
            // all before dialing.
            CPF.IModem.SelectBearerServiceType(CPF.IModem.CallSpeed.AsynchronousUDIorRDI);
            System.Threading.Thread.Sleep(1000);

            CPF.Program.processStructQ();
            byte[] telnum = Encoding.UTF8.GetBytes("T00000000000000");
            Debug.Print("Dialing");
            // The result of Connect is not asserted; it is overwritten by the polling below.
            result = xferSession.Connect(telnum);

            xferSession.Disconnect();

            // wait for a RING, then for the call response; give up after 10 failed tries.
            bool stillTrying = true;
            bool ring = false;
            int timesTried = 0;
            // A result of 0 sleeps without counting as a try. A result of 1 first sets ring and
            // then, on the next 1, ends the loop. Any other result counts as a try and also sets
            // ring, so later polls ask for the hangup response. For example, the results 1, 0 and
            // then 1 pass without using any try.
            while(stillTrying && timesTried < 10)
            {
                CPF.Program.processStructQ();
                if (ring) result = IModem.waitForResponse(IModem.commands.Hangup);
                else result = IModem.waitForResponse(IModem.commands.RingResponse);
                if (result == 0)
                {
                    Thread.Sleep(100);
                }
                else if (result == 1)
                {
                    Debug.Print("Response from IModem");
                    if (!ring) ring = true;
                    else stillTrying = false;
                }
                else
                {
                    Debug.Print("No Reponse from IModem");
                    ring = true;
                    timesTried ++;
                }

            }
            // The loop can end only by success or by reaching ten tries, so a count of ten means
            // no success.
            if (timesTried == 10) Assert.Fail();
        }

        #endregion Unit Test Methods


        public void Init()
        {
            if (!runonce)
            {
                runonce = true;
                Debug.Print("Initializing Iridium Modem");
                IModem.init();
            }
        }
    }
}
