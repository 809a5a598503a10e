/*
 * Sets the process's current directory to a fresh temporary folder, can seed a far-end file, and
 * starts devices.sh with BT_PEER set to the far-end command. It then waits up to ten seconds for
 * COM7 to appear. Dispose closes the console port and the devices process's standard input, then
 * waits up to ten seconds for that process to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CPFUnitTests.Tests
{
    /// <summary>stubs/devices.sh in a new working folder (the SD volume), with the console's far end.</summary>
    class Rig : IDisposable
    {
        public static readonly string Stubs = Path.GetFullPath(AppContext.BaseDirectory + "../../../../stubs");
        public readonly byte[] FarData;
        readonly Process devices;

        public Rig(string btPeer, string farFile = null, int length = 0)
        {
            // The current directory is process-wide, so every relative path used by the tests
            // resolves here until the next Rig.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory("cpf").FullName);
            if (farFile != null) FarData = MakeFile(farFile, length);
            var start = new ProcessStartInfo(Stubs + "/devices.sh", "cat") { RedirectStandardInput = true };
            start.Environment["BT_PEER"] = btPeer;
            devices = Process.Start(start);
            // Polls at most 100 times, 100 ms apart, and goes on silently if COM7 never appears.
            for (int i = 0; i < 100 && !File.Exists("COM7"); i++) Thread.Sleep(100);
        }

        public static byte[] MakeFile(string path, int length)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            var data = new byte[length];
            // Seeding Random with the length gives the same bytes for the same length.
            new Random(length).NextBytes(data);
            File.WriteAllBytes(path, data);
            return data;
        }

        public void Dispose()
        {
            // The null-conditional covers runs where no console port was opened.
            CPF.BTConsole.consolePort?.Close();
            devices.StandardInput.Close();
            devices.WaitForExit(10000);
        }
    }
}
