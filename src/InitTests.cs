/*
 * Builds the shared test fixtures: a state array filled with dummy states, then the storage
 * volumes, the engineering logger and FLBB, in that order.
 */
using System.Text;
using CPF;

namespace CPFUnitTests
{
    static internal class InitTests
    {
        static StringBuilder sbTemp = new StringBuilder(512);
        /// <summary>
        /// Holds eighteen slots, the same size as the state table in the state-machine test; other
        /// test classes pass this same array to EngrLogger.init.
        /// </summary>
        public static CPF.StateBase[] cpfState = new StateBase[18];

        public static void InitGadgeteerForUnitTesting()
        {
            int i;
            for (i = 0; i < 18; i++) cpfState[i] = new DummyState();
            CPF.Program.InitStorageVolumes();
            EngrLogger.init(cpfState);
            FLBB.init();

            // Called only after FLBB.init, so the stop command goes to an FLBB that has already
            // been set up.
            FLBB.sendStopCmd();
        }

        public static void InitIridium()
        {
        }
    }
}
