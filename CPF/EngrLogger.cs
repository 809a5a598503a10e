using System;
using System.IO;

namespace CPF
{
    /// <summary>
    /// The engineering log: time-stamped rows appended to a file on the SD volume.
    /// </summary>
    public static class EngrLogger
    {
        public const string logPath = "\\SD\\EngrLog.csv";
        // Kept for naming states in state-change rows.
        static StateBase[] states;

        public static void init(StateBase[] stateTable)
        {
            states = stateTable;
        }

        public static void writeToColumns(bool stateChange, string text)
        {
            using (StreamWriter log = new StreamWriter(logPath, true))
            {
                log.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + (stateChange ? ",STATE," : ",,") + text);
            }
        }
    }
}
