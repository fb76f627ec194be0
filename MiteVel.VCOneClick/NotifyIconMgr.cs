using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using VCUtility;

namespace MiteVel.VCOneClick
{
    /// <summary>
    /// The tray balloons that tell a silent check started and ended.
    /// </summary>
    internal class NotifyIconMgr
    {
        private const int BALLOON_MS = 3000;

        private readonly NotifyIcon _icon = new NotifyIcon();

        /// <summary>
        /// The thread that creates this object owns the icon: the check tells of its start and end
        /// from its own thread, and the icon is shown on the owner's.
        /// </summary>
        private readonly Control _owner = new Control();

        public NotifyIconMgr()
        {
            _icon.Icon = SystemIcons.Information;
            _icon.Text = "VCOneClick";
            _owner.CreateControl();
        }

        private void OnOwner(MethodInvoker action)
        {
            if (_owner.InvokeRequired)
            {
                _owner.Invoke(action);
            }
            else
            {
                action();
            }
        }

        private void Show(string text)
        {
            OnOwner(delegate
            {
                _icon.Visible = true;
                _icon.ShowBalloonTip(BALLOON_MS, _icon.Text, text, ToolTipIcon.Info);
            });
        }

        public void OCCStartNotify()
        {
            Show(VCCommonFunc.Instance.ReadResourceValue(VCCommonData.PELVOVANResource, "OCCStart"));
        }

        /// <summary>
        /// Shows the number of issues found, for as long as a balloon stays, then removes the icon.
        /// </summary>
        public void OCCEndNotify(int issues, int result)
        {
            Show(string.Format(VCCommonFunc.Instance.ReadResourceValue(VCCommonData.PELVOVANResource, "OCCEnd"), issues));
            Thread.Sleep(BALLOON_MS);
            OnOwner(delegate { _icon.Visible = false; });
        }
    }
}
