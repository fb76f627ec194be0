/*
 * Starts the message loop with a hidden Form1, which does all the work and ends the process itself
 * through Application.Exit or Close.
 */
using System;
using System.Windows.Forms;

namespace RunAuslogics
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
