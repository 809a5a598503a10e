// Stand-in for the .NET Micro Framework's Microsoft.SPOT assembly: Debug.Print writes to standard
// output, and Microsoft.SPOT.Hardware exists for the program's using lines.
namespace Microsoft.SPOT
{
    public static class Debug
    {
        public static void Print(string text)
        {
            System.Console.WriteLine(text);
        }
    }
}

namespace Microsoft.SPOT.Hardware
{
    // Makes the namespace exist.
    static class Cpu
    {
    }
}
