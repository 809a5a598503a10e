using System;
using System.IO;
using CPF.FileTransfer;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CPFUnitTests.Tests
{
    [TestClass]
    public class ConsoleTests
    {
        public static string Capture(Action action)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try { action(); } finally { Console.SetOut(console); }
            return output.ToString();
        }

        [TestMethod]
        public void MainRunsChosenClass()
        {
            using var rig = new Rig("rz && sz m.bin", "m.bin", 100);
            Rig.MakeFile("\\SD\\graph.pdf", 3000);
            StringAssert.Contains(Capture(() => typeof(UnitTestBTZmodem).Assembly.EntryPoint.Invoke(null, null)), "2 passed, 0 failed");
        }

        [TestMethod]
        public void SendLineReachesFarEnd()
        {
            using var rig = new Rig("head -n 1 > line.txt");
            new UnitTestBTConsole().TestBTConsoleWrite();
            Assert.AreEqual("HELLO WORLD\n", System.Text.Encoding.UTF8.GetString(Rig.Await("line.txt", 12)));
        }

        [TestMethod]
        public void DollarLinesBecomeItems()
        {
            using var rig = new Rig("head -n 1 >/dev/null; printf 'noise\\r\\n$GO 1\\r\\n$STOP\\n'; sleep 40");
            string output = Capture(() => new UnitTestBTConsole().TestBTConsoleRead());
            StringAssert.Contains(output, "BTConsole: $GO 1\nGot item!\nBTConsole: $STOP\n");
            Assert.IsFalse(output.Contains("noise"));
        }

        [TestMethod]
        public void ZmodemSendDeliversSameBytes()
        {
            using var rig = new Rig("rz", "\\SD\\graph.pdf", 40000);
            new UnitTestBTZmodem().TestBlueToothZmodemSend();
            CollectionAssert.AreEqual(rig.FarData, Rig.Await("graph.pdf", 40000));
        }

        [TestMethod]
        public void ZmodemReceiveSavesUnderPrefix()
        {
            using var rig = new Rig("sz far.bin", "far.bin", 40000);
            new UnitTestBTZmodem().TestBlueToothZmodemReceive();
            CollectionAssert.AreEqual(rig.FarData, File.ReadAllBytes("\\SD\\far.bin"));
        }

        [TestMethod]
        public void ZmodemReceiveFailsWhenSenderCancels()
        {
            using var rig = new Rig("sz missing.bin; sleep 30");
            new CPF.BTConsole().OpenConsolePort();
            var receiver = new ZmodemReceiver(CPF.BTConsole.consolePort, false);
            while (receiver.doTasks()) ;
            Assert.IsFalse(receiver.Succeeded);
        }

        [TestMethod]
        public void EngineeringLogGetsTimeStampedRows()
        {
            using var rig = new Rig("");
            new UnitTestEngLogger().TestLotsOfLoggerWrites();
            string[] rows = File.ReadAllLines(CPF.EngrLogger.logPath);
            Assert.AreEqual(10, rows.Length);
            StringAssert.Matches(rows[9], new System.Text.RegularExpressions.Regex(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3},,HELLO WORLD$"));
        }
    }
}
