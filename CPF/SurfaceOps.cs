using System.Text;
using System.Threading;
using CPF.PosixClient;

namespace CPF
{
    /// <summary>
    /// At the surface: runs the mission's Iridium file transfer in a thread of its own, then moves
    /// to the state that the mission names next.
    /// </summary>
    public class SurfaceOps : StateBase
    {
        Thread transfer;

        public SurfaceOps(string name) : base(name)
        {
        }

        public override int doStateEntryActions()
        {
            SV.StateEntry = false;
            transfer = new Thread(new ThreadStart(runTransfer));
            transfer.Start();
            return 0;
        }

        public override CPFStates checkEvents()
        {
            return transfer.IsAlive ? CPFStates.SurfaceOps : Mission.surfaceOpsNextState;
        }

        public override int doExitActions(bool timedOut)
        {
            SV.StateEntry = true;
            return 0;
        }

        void runTransfer()
        {
            IridiumPosixSession session = new IridiumPosixSession();
            session.Username = Mission.username;
            session.Password = Mission.password;
            if (session.Connect(Encoding.UTF8.GetBytes(Mission.dialNumber)) != 0) return;
            if (session.Login() == 0)
            {
                session.ZModemSendTransaction(Mission.sendFile);
                session.ZModemReceiveTransaction(Mission.fetchFile, "\\SD\\");
                session.Logout();
            }
            session.Disconnect();
        }
    }
}
