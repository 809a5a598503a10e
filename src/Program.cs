/*
 * Entry point that sets up the shared fixtures and then runs only the Bluetooth Zmodem test class
 * through TestManager.
 */
using Microsoft.SPOT;
using Microsoft.SPOT.Hardware;
using MFUnitTest;
using CPF;

namespace CPFUnitTests
{
    class Program
    {
        public static BTConsole btConsole;
        public static StructQueue sQueue = new StructQueue();

        public static void Main()
        {
            
            InitTests.InitGadgeteerForUnitTesting();

            TestManager.RunTest(typeof(UnitTestBTZmodem));
        }
    }
}
