using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using VCUtility;

namespace Admload
{
    /// <summary>
    /// The elevated helper: runs the program a tool names with the given arguments from the install
    /// folder, waits for it when asked, then signals AdmLoadEvent. The command, "Tool*args*wait",
    /// is the argument, or without one the line handed over its pipe.
    /// </summary>
    static class Program
    {
        private const string ADMLOAD_PIPE = "AdmloadPipe";

        private static readonly Dictionary<string, string> _tools = new Dictionary<string, string>
        {
            { "Auslogic", "AuslogicAgent.exe" },
            { "SelfHeal", "SelfHealUpdate.exe" },
            { "StartVC", "MiteVelMain.exe" }
        };

        static int Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : ReadPipeCommand();
            string[] parts = command.Split('*');
            string program;
            if (!_tools.TryGetValue(parts[0], out program))
            {
                return 1;
            }
            bool wait = parts.Length > 2 && parts[2] == "wait";
            try
            {
                VCCommonFunc.Instance.LaunchProgram(VCPathManager.InstallFolderPath + program, parts.Length > 1 ? parts[1] : string.Empty, VCPathManager.InstallFolderPath, wait);
            }
            finally
            {
                EventWaitHandle done = new EventWaitHandle(false, EventResetMode.ManualReset, "AdmLoadEvent");
                done.Set();
            }
            return 0;
        }

        private static string ReadPipeCommand()
        {
            using (NamedPipeServerStream pipe = new NamedPipeServerStream(ADMLOAD_PIPE, PipeDirection.In))
            {
                pipe.WaitForConnection();
                using (StreamReader reader = new StreamReader(pipe))
                {
                    return reader.ReadLine() ?? string.Empty;
                }
            }
        }
    }
}
