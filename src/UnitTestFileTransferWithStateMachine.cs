/*
 * Drives the float's real state objects through one stretch of the state machine. Init fills a
 * table indexed by the CPFStates value, starts the modem, motor, sensor and GPS drivers, and
 * builds the file-transfer mission. The test then repeatedly runs the SurfaceOps state's hooks and
 * drains the struct queue. It stops at the first transition that state requests.
 */
using Microsoft.SPOT;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CPF;

namespace CPFUnitTests
{
    [TestClass]
    public class UnitTestFileTransferWithStateMachine
    {
        private static bool runonce = false;
        StateBase[] cpfState = new StateBase[18];
        // DECLARE STATIC STATE VARIABLES
        private static CPFStates currentState;
        static CPFStates pastState;
        static CPFStates nextState;

        /// <summary>
        /// The current state
        /// </summary>
        public static CPFStates CurrentState
        {
            get { return currentState; }
            protected set { currentState = value; }
        }

        /// <summary>
        /// The past state
        /// </summary>
        public static CPFStates PastState
        {
            get { return pastState; }
            protected set { pastState = value; }
        }

        /// <summary>
        /// The next state
        /// </summary>
        public static CPFStates NextState
        {
            get { return nextState; }
            protected set { nextState = value; }
        }


        [TestMethod]
        public void TestRUDICSwithinThread()
        {
            Init();

            // Starts directly in SurfaceOps rather than in the SMNotRunning state that Init sets,
            // so only the surface behavior is exercised.
            CurrentState = CPFStates.SurfaceOps;
            NextState = CurrentState;
            PastState = CPFStates.SMNotRunning;

            // Each pass runs the entry actions only while SV.StateEntry is set, then the state
            // actions and checkEvents. When checkEvents returns a different state, the exit
            // actions run once with timedOut false and the loop ends. CurrentState is never
            // advanced, so no later state runs. processStructQ runs on every pass, including the
            // last.
            do
            {
                if (SV.StateEntry) cpfState[(int)currentState].doStateEntryActions();
                cpfState[(int)currentState].doStateActions();
                NextState = cpfState[(int)currentState].checkEvents();
                if (NextState != CurrentState) cpfState[(int)CurrentState].doExitActions(false);
                CPF.Program.processStructQ();
            } while (NextState == CurrentState);


        }



        public void Init()
        {
            if (!runonce)
            {
                runonce = true;
                Debug.Print("Initializing Iridium Modem");
                Debug.Print("Program Started");
                // Each slot is indexed by casting the enum to int, so every CPFStates value used
                // here must be below the table size of eighteen.
                cpfState[(int)CPFStates.SMNotRunning] = new InitMission("SM Not Running");
                cpfState[(int)CPFStates.InitMission] = new InitMission("Init Mission");
                cpfState[(int)CPFStates.InitProfile] = new InitProfile("Init Profile");
                cpfState[(int)CPFStates.Descend] = new Descend("Descend");
                cpfState[(int)CPFStates.Ascend] = new Ascend("Ascend");
                cpfState[(int)CPFStates.SurfaceOpsSetBellows] = new SurfaceOpsSetBellows("Surface Ops Set Bellows");
                cpfState[(int)CPFStates.SurfaceOps] = new SurfaceOps("Surface Ops");
                cpfState[(int)CPFStates.PreMissionDelay] = new PreMissionDelay("Pre-Mission Delay");
                cpfState[(int)CPFStates.DumpCPData] = new DumpCPData("Dump CP Data");
                cpfState[(int)CPFStates.ABRetractFast] = new ABRetractFast("AB Retract Fast");
                cpfState[(int)CPFStates.ABRetractSlow] = new ABRetractSlow("AB Retract Slow");
                cpfState[(int)CPFStates.Park] = new Park("Park");
                cpfState[(int)CPFStates.Anchor] = new Anchor("Anchor");
                cpfState[(int)CPFStates.DeAnchor] = new DeAnchor("DeAnchor");
                cpfState[(int)CPFStates.StartCPMode] = new StartCPMode("Start CP Mode");
                cpfState[(int)CPFStates.RecoveryMode] = new RecoveryMode("RecoveryMode");
                cpfState[(int)CPFStates.Exit] = new Exit("Exit");

                CurrentState = CPFStates.SMNotRunning;
                NextState = CurrentState;
                PastState = CPFStates.NullState;
                // Init the iridium modem
                CPF.IModem.init();
                CPF.Elmo.init();
                CPF.SBE41.init();
                CPF.Optode.init();
                CPF.EVK7GPS.init();
                CPF.Mission.createMission(Mission.Missions.TestFileTransfer);
                
            }
        }
    }
}
