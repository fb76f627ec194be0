// Stand-in for the Windows service control program sc (a Windows program this machine does not
// have), in the one form the tray runs: "sc config <service> start= <auto|demand>" records the
// service's start type in the file <service>.start of the temporary folder, beside the state
// file of the collector's stand-in (stubs/Analyzer).
using System.IO;

namespace ServiceControl
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 4 && args[0] == "config" && args[2] == "start=" && (args[3] == "auto" || args[3] == "demand"))
            {
                File.WriteAllText(Path.Combine(Path.GetTempPath(), args[1] + ".start"), args[3]);
                return 0;
            }
            return 1;
        }
    }
}
