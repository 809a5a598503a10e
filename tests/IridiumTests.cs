using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using CPF;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CPFUnitTests.Tests
{
    /// <summary>IModem opens COM2 once, so these share one modem stand-in.</summary>
    [TestClass]
    public class IridiumTests
    {
        /// <summary>
        /// Shared by all tests, so files left by one test are still in the working folder for the
        /// next.
        /// </summary>
        static Rig rig;

        [ClassInitialize]
        public static void Start(TestContext context)
        {
            // The Rig comes first so the working folder and device stubs exist when IModem.init
            // runs.
            rig = new Rig("");
            IModem.init();
        }

        [ClassCleanup]
        public static void Stop() => rig.Dispose();

        /// <summary>
        /// Waits for kill to finish so the signal is sent before the test goes on.
        /// </summary>
        static void Modem(string signal) => Process.Start("kill", signal + " " + File.ReadAllText("modem.pid")).WaitForExit();

        [TestMethod]
        public void CommandsSucceedAndSbdixSendsWrittenMessage()
        {
            var test = new UnitTestIridium();
            test.TestIridiumSBDD2();
            test.TestIridiumCREG();
            test.TestIridiumCSQ();
            test.TestIridiumSBDWT();
            test.TestIridiumHangup();
            Assert.AreEqual("UNIT TEST\n", File.ReadAllText("sbd-sent.txt"));
        }

        [TestMethod]
        public void NoReplyFails()
        {
            // A stopped modem gives no reply, so the CSQ test must fail its assertion; finally
            // resumes the modem even if this check throws, keeping it live for later tests.
            Modem("-STOP");
            try { Assert.ThrowsExactly<AssertFailedException>(() => new UnitTestIridium().TestIridiumCSQ()); }
            finally { Modem("-CONT"); }
            Thread.Sleep(500);
            CPF.Program.processStructQ();
        }

        [TestMethod]
        public void DialUpTransferBothWays()
        {
            byte[] sent = Rig.MakeFile("\\SD\\graph.pdf", 20000), fetched = Rig.MakeFile("home/manifest.txt", 5000);
            new UnitTestIridiumDDTransfer().TestIridiumDD_BidirectionalTransfer();
            CollectionAssert.AreEqual(sent, File.ReadAllBytes("home/graph.pdf"));
            CollectionAssert.AreEqual(fetched, File.ReadAllBytes("\\SD\\manifest.txt"));
        }

        [TestMethod]
        public void DialErrorFailsAtOnce()
        {
            var watch = Stopwatch.StartNew();
            // A dial string of X must return -1 in under five seconds, not after a long timeout.
            Assert.AreEqual(-1, new CPF.PosixClient.IridiumPosixSession().Connect(Encoding.UTF8.GetBytes("X")));
            Assert.IsTrue(watch.ElapsedMilliseconds < 5000);
        }

        [TestMethod]
        public void RudicsCallThenRing()
        {
            // Fires once, eight seconds in, because the period is Timeout.Infinite; disposing it
            // at the end of the method cancels it if it has not fired.
            using var ring = new Timer(_ => Modem("-USR1"), null, 8000, Timeout.Infinite);
            Assert.IsFalse(ConsoleTests.Capture(() => new UnitTestIridiumRUDICS().TestIridiumDD_BidirectionalTransfer()).Contains("No Reponse"));
        }

        [TestMethod]
        public void StateMachineRunsTransferThenNextState()
        {
            // Removes the copy left by DialUpTransferBothWays, so the comparison shows this run's
            // transfer.
            File.Delete("home/graph.pdf");
            byte[] sent = Rig.MakeFile("\\SD\\graph.pdf", 9000), fetched = Rig.MakeFile("home/manifest.txt", 7000);
            new UnitTestFileTransferWithStateMachine().TestRUDICSwithinThread();
            Assert.AreEqual(CPFStates.Exit, UnitTestFileTransferWithStateMachine.NextState);
            CollectionAssert.AreEqual(sent, File.ReadAllBytes("home/graph.pdf"));
            CollectionAssert.AreEqual(fetched, File.ReadAllBytes("\\SD\\manifest.txt"));
        }
    }
}
