using System;
using System.Drawing;
using System.Windows.Forms;
using VCUtility;

namespace VCsystray
{
    /// <summary>
    /// The tray window: a hidden form with the tray icon and its menu (open the main program with
    /// the warranty state, switch the performance data collector, exit).
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// The warranty state given on the command line, passed on to the main program.
        /// </summary>
        public enum P1State
        {
            NotQueried,
            Valid,
            Invalid,
            Unknown
        }

        private const string VCMAIN_EXE = "MiteVelMain.exe";

        private readonly P1State _p1State;
        private readonly AccFunctions _acc = new AccFunctions();
        private readonly NotifyIcon _notifyIcon = new NotifyIcon();
        private readonly ToolStripMenuItem _collector = new ToolStripMenuItem();

        public Form1(P1State state)
        {
            _p1State = state;
            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;
            Text = "VCsystray";

            VCCommonFunc vccf = VCCommonFunc.Instance;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add(vccf.ReadResourceValue("PELVOVANResource", "TrayOpen"), null, delegate { OpenMainProgram(); });
            _collector.Text = vccf.ReadResourceValue("PELVOVANResource", "TrayCollectPerformance");
            _collector.Click += delegate { _acc.toggleCollector(!_collector.Checked); _collector.Checked = _acc.isCollectorRunning(); };
            menu.Items.Add(_collector);
            menu.Items.Add(vccf.ReadResourceValue("PELVOVANResource", "TrayExit"), null, delegate { Close(); });
            menu.Opening += delegate { _collector.Checked = _acc.isCollectorRunning(); };

            _notifyIcon.Icon = SystemIcons.Application;
            _notifyIcon.Text = Text;
            _notifyIcon.ContextMenuStrip = menu;
            _notifyIcon.DoubleClick += delegate { OpenMainProgram(); };
            _notifyIcon.Visible = true;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Hide();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _notifyIcon.Visible = false;
            _notifyIcon.Dispose();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Starts the main program from the install folder, with "P1=state" once the state is known.
        /// </summary>
        private void OpenMainProgram()
        {
            string args = _p1State == P1State.NotQueried ? string.Empty : "P1=" + _p1State;
            _acc.LaunchProgram(VCPathManager.InstallFolderPath + VCMAIN_EXE, args, VCPathManager.InstallFolderPath, false);
        }
    }
}
