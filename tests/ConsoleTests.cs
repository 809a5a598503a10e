/*
 * Runs the program's own console, Zmodem, POSIX-login and logger tests against a fresh Rig whose
 * Bluetooth far end is a shell command. Each test then checks the files the far end wrote, the
 * files that came back, or the captured console text. Capture swaps Console.Out for a StringWriter
 * and puts the old writer back in a finally block, so output is restored even when the action
 * throws.
 */
using System;
using System.IO;
using System.Threading;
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
        public void MainRunsZmodemSendAndReceive()
        {
            // The far end runs rz and then sz far.bin, so it receives one file and sends back the
            // 40000-byte far.bin seeded here.
            using var rig = new Rig("rz && sz far.bin", "far.bin", 40000);
            byte[] sent = Rig.MakeFile("\\SD\\graph.pdf", 40000);
            // Runs the assembly's entry point and expects its summary to report two passing tests.
            StringAssert.Contains(Capture(() => typeof(UnitTestBTZmodem).Assembly.EntryPoint.Invoke(null, null)), "2 passed, 0 failed");
            CollectionAssert.AreEqual(sent, File.ReadAllBytes("graph.pdf"));
            CollectionAssert.AreEqual(rig.FarData, File.ReadAllBytes("\\SD\\far.bin"));
        }

        [TestMethod]
        public void SendLineReachesFarEnd()
        {
            using var rig = new Rig("head -n 1 > line.txt");
            new UnitTestBTConsole().TestBTConsoleWrite();
            // Gives the far end's head command time to write line.txt before it is read.
            Thread.Sleep(1000);
            Assert.AreEqual("HELLO WORLD\n", File.ReadAllText("line.txt"));
        }

        [TestMethod]
        public void DollarLinesBecomeItems()
        {
            // The far end reads the first line sent, then prints one noise line, one CRLF-ended
            // and one LF-ended $ line, and sleeps so the port stays open while the reader runs.
            using var rig = new Rig("head -n 1 >/dev/null; printf 'noise\\r\\n$GO 1\\r\\n$STOP\\n'; sleep 40");
            string output = Capture(() => new UnitTestBTConsole().TestBTConsoleRead());
            // Only $-prefixed lines may be echoed, with the carriage return gone; the noise line
            // must not appear.
            StringAssert.Contains(output, "BTConsole: $GO 1\nGot item!\nBTConsole: $STOP\n");
            Assert.IsFalse(output.Contains("noise"));
        }

        [TestMethod]
        public void PosixSessionOverBluetooth()
        {
            // login.sh handles the session; far.bin is seeded in home so the session can fetch it.
            using var rig = new Rig("sh " + Rig.Stubs + "/login.sh", "home/far.bin", 30000);
            byte[] sent = Rig.MakeFile("\\SD\\graph.pdf", 20000);
            var test = new UnitTestPosixFileTransfer();
            test.TestPosixBadLogin();
            new UnitTestPosixFileTransfer().TestPosixZmodemSend();
            CollectionAssert.AreEqual(sent, File.ReadAllBytes("home/graph.pdf"));
            // Opens a second session on the console port that earlier steps left open, then checks
            // login, a good and a missing download, and logout.
            var session = new CPF.PosixClient.PosixSession(CPF.BTConsole.consolePort) { Username = "floatuser", Password = "<password>" };
            Assert.AreEqual(0, session.Login());
            Assert.AreEqual(0, session.ZModemReceiveTransaction("far.bin", "\\SD\\"));
            Assert.AreEqual(-1, session.ZModemReceiveTransaction("missing.bin", "\\SD\\"));
            Assert.AreEqual(0, session.Logout());
            CollectionAssert.AreEqual(rig.FarData, File.ReadAllBytes("\\SD\\far.bin"));
        }

        [TestMethod]
        public void EngineeringLogGetsTimeStampedRows()
        {
            using var rig = new Rig("");
            new UnitTestEngLogger().TestLotsOfLoggerWrites();
            string[] rows = File.ReadAllLines(CPF.EngrLogger.logPath);
            Assert.AreEqual(10, rows.Length);
            // Remove(11, 12) drops the 12 characters after the 11-character date prefix, so the
            // time of day is not compared.
            Assert.AreEqual(DateTime.Now.ToString("yyyy-MM-dd ") + ",,HELLO WORLD", rows[9].Remove(11, 12));
        }
    }
}
