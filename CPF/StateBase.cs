namespace CPF
{
    /// <summary>
    /// The float's states, in the order of the state tables' slots.
    /// </summary>
    public enum CPFStates
    {
        SMNotRunning, InitMission, InitProfile, Descend, Ascend, SurfaceOpsSetBellows, SurfaceOps,
        PreMissionDelay, DumpCPData, ABRetractFast, ABRetractSlow, Park, Anchor, DeAnchor,
        StartCPMode, RecoveryMode, Exit, NullState
    }

    /// <summary>
    /// A state of the float's state machine; the defaults are those of a state that has nothing of
    /// its own to do.
    /// </summary>
    public abstract class StateBase
    {
        string name;

        public StateBase()
        {
        }

        public StateBase(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }

        public virtual int doStateEntryActions()
        {
            return 0;
        }

        public virtual int doStateActions()
        {
            return 0;
        }

        public virtual CPFStates checkEvents()
        {
            return CPFStates.NullState;
        }

        public virtual int doExitActions(bool timedOut)
        {
            return 0;
        }

        public virtual CPFStates doTimeoutAction()
        {
            return CPFStates.NullState;
        }
    }
}
