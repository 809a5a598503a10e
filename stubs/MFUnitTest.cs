// Stand-in for the board's MFUnitTest runner: runs each public [TestMethod] of one class in
// declaration order, printing each result and a closing "N passed, N failed" line.
using System;
using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace MFUnitTest
{
    public static class TestManager
    {
        public static void RunTest(Type testClass)
        {
            object instance = Activator.CreateInstance(testClass);
            int passed = 0, failed = 0;
            foreach (MethodInfo m in testClass.GetMethods())
            {
                if (!m.IsDefined(typeof(TestMethodAttribute), false)) continue;
                try
                {
                    m.Invoke(instance, null);
                    passed++;
                    Console.WriteLine("PASS " + m.Name);
                }
                catch (TargetInvocationException e)
                {
                    failed++;
                    Console.WriteLine("FAIL " + m.Name + ": " + e.InnerException.Message);
                }
            }
            Console.WriteLine(passed + " passed, " + failed + " failed");
        }
    }
}
