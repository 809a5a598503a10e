/*
 * Checks that the engineering logger accepts repeated column writes after it is set up with the
 * shared dummy state array.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CPF;

namespace CPFUnitTests
{
    [TestClass]
    public class UnitTestEngLogger
    {
        bool runonce = false;

        [TestMethod]
        public void TestLotsOfLoggerWrites()
        {
            Init();
            int x = 0;
            while (x < 10)
            {
                x++;
                EngrLogger.writeToColumns(false, "HELLO WORLD");
            }

        }

        [TestMethod]
        public void TestStateChange()
        {
            // Only repeats the ten logger writes; it drives no state change of its own.
            TestLotsOfLoggerWrites();
        }

        private void Init()
        {
            if (!runonce)
            {
                runonce = true;
                EngrLogger.init(InitTests.cpfState);
            }
        }
    }
}
