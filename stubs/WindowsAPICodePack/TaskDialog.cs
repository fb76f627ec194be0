// Stand-in for the task dialog of the Windows API code pack (outside code, not served here): the
// members the main program's TaskDialogWrapper uses. It shows the caption, the instruction and
// the text in a message box owned by the given window, with OK, or OK and Cancel when Cancel is
// among the buttons, and returns the button pressed.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>
    /// The buttons, with the values of the wrapper's conversion.
    /// </summary>
    [Flags]
    public enum TaskDialogStandardButtons
    {
        Ok = 0x0001,
        Yes = 0x0002,
        No = 0x0004,
        Cancel = 0x0008,
        Retry = 0x0010,
        Close = 0x0020
    }

    public enum TaskDialogStandardIcon
    {
        None,
        Warning,
        Error
    }

    public enum TaskDialogResult
    {
        Ok,
        Cancel
    }

    public class TaskDialog : IWin32Window
    {
        public IntPtr OwnerWindowHandle { get; set; }

        public TaskDialogStandardIcon Icon { get; set; }

        public TaskDialogStandardButtons StandardButtons { get; set; }

        public string InstructionText { get; set; }

        public string Caption { get; set; }

        public string Text { get; set; }

        IntPtr IWin32Window.Handle
        {
            get { return OwnerWindowHandle; }
        }

        /// <summary>
        /// Blocks until the box is closed; closing it otherwise than with OK counts as Cancel.
        /// </summary>
        public TaskDialogResult Show()
        {
            MessageBoxButtons buttons = (StandardButtons & TaskDialogStandardButtons.Cancel) != 0 ? MessageBoxButtons.OKCancel : MessageBoxButtons.OK;
            MessageBoxIcon icon = Icon == TaskDialogStandardIcon.Warning ? MessageBoxIcon.Warning : Icon == TaskDialogStandardIcon.Error ? MessageBoxIcon.Error : MessageBoxIcon.None;
            string message = string.IsNullOrEmpty(InstructionText) ? Text : InstructionText + Environment.NewLine + Environment.NewLine + Text;
            return MessageBox.Show(this, message, Caption, buttons, icon) == DialogResult.OK ? TaskDialogResult.Ok : TaskDialogResult.Cancel;
        }
    }
}
