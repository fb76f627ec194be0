/*
 * Shows a Windows API Code Pack task dialog owned by a WPF window and returns the result of
 * TaskDialog.Show. The requested buttons are remapped bit by bit into a fresh
 * TaskDialogStandardButtons value before the icon, buttons and texts are set on the dialog.
 */
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace MiteVel
{
    class TaskDialogWrapper
    {
        public static TaskDialogResult Show(
            Window wnd,
            string caption,
            string content,
            string instruction,
            TaskDialogStandardButtons buttons,
            TaskDialogStandardIcon icon)
        {
            int buttonSet = (int)buttons;
            TaskDialog td = new TaskDialog();
            // A null wnd falls back to the application's main window as owner.
            td.OwnerWindowHandle = new WindowInteropHelper(wnd != null ? wnd : Application.Current.MainWindow).Handle;

            // Starts with no buttons set. Only the six bits tested below add any, and other bits
            // are dropped; for example, a buttons value of 0x000A yields Yes and Cancel.
            TaskDialogStandardButtons tdButtons = new TaskDialogStandardButtons();

            //now convert the buttons
            if ((buttonSet & 0x0001/*OK*/) == 0x0001)
            {
                tdButtons |= TaskDialogStandardButtons.Ok;
            }

            if ((buttonSet & 0x0008/*Cancel*/) == 0x0008)
            {
                tdButtons |= TaskDialogStandardButtons.Cancel;
            }

            if ((buttonSet & 0x0002/*Yes*/) == 0x0002)
            {
                tdButtons |= TaskDialogStandardButtons.Yes;
            }

            if ((buttonSet & 0x0004/*No*/) == 0x0004)
            {
                tdButtons |= TaskDialogStandardButtons.No;
            }

            if ((buttonSet & 0x0020/*Close*/) == 0x0020)
            {
                tdButtons |= TaskDialogStandardButtons.Close;
            }

            if ((buttonSet & 0x0010/*Retry*/) == 0x0010)
            {
                tdButtons |= TaskDialogStandardButtons.Retry;
            }

            //now set the settings
            td.Icon = icon;
            td.StandardButtons = tdButtons;
            td.InstructionText = instruction;
            td.Caption = caption;
            td.Text = content;

            return td.Show();
        }
    }
}
