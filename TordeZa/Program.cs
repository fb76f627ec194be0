using System;
using System.Windows.Forms;

namespace TordeZa
{
    static class Program
    {
        /// <summary>
        /// Runs the updater; "/silent" runs it without asking, closing at once when there is
        /// nothing to update.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new UpdateApp(args.Length > 0 && args[0].Equals("/silent", StringComparison.OrdinalIgnoreCase)));
        }
    }
}
