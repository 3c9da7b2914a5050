// Stand-in for the .NET Micro Framework's Microsoft.SPOT.Debug: Print writes the line to standard
// output instead of the debugger's output window.
using System;

namespace Microsoft.SPOT
{
    public static class Debug
    {
        public static void Print(string text)
        {
            Console.WriteLine(text);
        }
    }
}
