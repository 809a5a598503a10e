namespace CPF
{
    // The states that no test runs yet: each rests on StateBase's defaults.
    public class InitMission : StateBase
    {
        public InitMission(string name) : base(name) { }
    }
    public class InitProfile : StateBase
    {
        public InitProfile(string name) : base(name) { }
    }
    public class Descend : StateBase
    {
        public Descend(string name) : base(name) { }
    }
    public class Ascend : StateBase
    {
        public Ascend(string name) : base(name) { }
    }
    public class SurfaceOpsSetBellows : StateBase
    {
        public SurfaceOpsSetBellows(string name) : base(name) { }
    }
    public class PreMissionDelay : StateBase
    {
        public PreMissionDelay(string name) : base(name) { }
    }
    public class DumpCPData : StateBase
    {
        public DumpCPData(string name) : base(name) { }
    }
    public class ABRetractFast : StateBase
    {
        public ABRetractFast(string name) : base(name) { }
    }
    public class ABRetractSlow : StateBase
    {
        public ABRetractSlow(string name) : base(name) { }
    }
    public class Park : StateBase
    {
        public Park(string name) : base(name) { }
    }
    public class Anchor : StateBase
    {
        public Anchor(string name) : base(name) { }
    }
    public class DeAnchor : StateBase
    {
        public DeAnchor(string name) : base(name) { }
    }
    public class StartCPMode : StateBase
    {
        public StartCPMode(string name) : base(name) { }
    }
    public class RecoveryMode : StateBase
    {
        public RecoveryMode(string name) : base(name) { }
    }
    public class Exit : StateBase
    {
        public Exit(string name) : base(name) { }
    }
}
