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
        static Rig rig;
        static string folder;

        [ClassInitialize]
        public static void Start(TestContext context)
        {
            rig = new Rig("");
            folder = Directory.GetCurrentDirectory();
            IModem.init();
        }

        [ClassCleanup]
        public static void Stop() => rig.Dispose();

        [TestInitialize]
        public void InFolder() => Directory.SetCurrentDirectory(folder);

        static int Wait(IModem.commands command)
        {
            int result;
            while ((result = IModem.waitForResponse(command)) == 0)
            {
                CPF.Program.processStructQ();
                Thread.Sleep(100);
            }
            return result;
        }

        static void Modem(string signal) => Process.Start("pkill", signal + " -f stubs/modem.py").WaitForExit();

        [TestMethod]
        public void IridiumCommandsSucceedAndSbdixSendsWrittenMessage()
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
        public void ErrorReplyAndNoReplyFail()
        {
            IModem.SBDWTMsg = new StringBuilder(new string('x', 121) + "\r");
            var watch = Stopwatch.StartNew();
            Assert.IsTrue(Wait(IModem.commands.SBDWT) < 0 && watch.ElapsedMilliseconds < 5000);
            Modem("-STOP");
            try { Assert.IsTrue(Wait(IModem.commands.CSQ) < 0); }
            finally { Modem("-CONT"); }
            Thread.Sleep(500);
            CPF.Program.processStructQ();
        }
    }
}
