/*
 * Tests the Bluetooth console by sending a line and then waiting for typed input. A single console
 * instance is created lazily per test object and hooked to a handler that prints each queued item.
 */
using System.Text;
using Microsoft.SPOT;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CPF;

namespace CPFUnitTests
{
    [TestClass]
    public class UnitTestBTConsole
    {
        BTConsole bt;
        bool runonce = false;

        [TestMethod]
        public void TestBTConsoleWrite()
        {
            Init();
            bt.SendLine(new StringBuilder("HELLO WORLD"));
        }

        [TestMethod]
        public void TestBTConsoleRead()
        {
            Init();
            Debug.Print("Listening for something, please enter a command starting with <$>.");
            bt.SendLine(new StringBuilder("Listening for something, type it in"));
            // Keeps the test alive for thirty seconds, so any command typed in that window reaches
            // Enqueue through the EnqueueItem event.
            System.Threading.Thread.Sleep(30000);
        }


        /// <summary>
        /// The runonce flag stops a second port open and a second handler attachment on the same
        /// instance; without it, each item would be printed twice.
        /// </summary>
        private void Init()
        {
            if (!runonce)
            {
                runonce = true;
                bt = new BTConsole();
                bt.OpenConsolePort();
                bt.EnqueueItem += new QueueItem(Enqueue);
            }
        }

        private void Enqueue(CPF.StructQueue.qStruct qs)
        {
            Debug.Print("Got item!");
            Debug.Print(qs.ToString());
        }
    }
}
