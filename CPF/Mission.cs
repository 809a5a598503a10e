namespace CPF
{
    /// <summary>
    /// The settings of the mission that the float runs.
    /// </summary>
    public static class Mission
    {
        public enum Missions { TestFileTransfer }

        public static string dialNumber, username, password, sendFile, fetchFile;
        public static CPFStates surfaceOpsNextState;

        public static void createMission(Missions mission)
        {
            // TestFileTransfer: one Iridium transfer each way, then the end of the mission.
            dialNumber = "+15555550100";
            username = "testuser";
            password = "<password>";
            sendFile = "\\SD\\graph.pdf";
            fetchFile = "~/manifest.txt";
            surfaceOpsNextState = CPFStates.Exit;
        }
    }

    /// <summary>
    /// State variables.
    /// </summary>
    public static class SV
    {
        // True when a state is entered, until its entry actions have run.
        public static bool StateEntry = true;
    }
}
