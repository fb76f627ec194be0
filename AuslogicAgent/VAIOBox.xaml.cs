using System.Windows;
using VCUtility;

namespace AuslogicAgent
{
    /// <summary>
    /// The message window. Types: 1 a notice (OK), 2 a question (Yes/No), 5 a result (OK). The
    /// fix form shows a check's description and runs its fix command when the user chooses to.
    /// GetResult is 1 for OK, Yes or Fix, 2 for No or Cancel.
    /// </summary>
    public partial class VAIOBox : Window
    {
        private const int TYPE_QUESTION = 2;

        private int _result = 2;
        private readonly string _command;
        private readonly string _arg;

        /// <summary>
        /// The name of the check the fix form is about.
        /// </summary>
        public string TestItemName { get; set; }

        public VAIOBox(string message, int type)
        {
            InitializeComponent();
            txtMessage.Text = message;
            VCCommonFunc vccf = VCCommonFunc.Instance;
            btnYes.Content = vccf.ReadResourceValue("VAIOButtonResource", type == TYPE_QUESTION ? "Yes" : "OK");
            btnNo.Content = vccf.ReadResourceValue("VAIOButtonResource", "No");
            btnNo.Visibility = type == TYPE_QUESTION ? Visibility.Visible : Visibility.Collapsed;
        }

        public VAIOBox(string description, string prompt, string command, string arg) : this(description, TYPE_QUESTION)
        {
            txtPrompt.Text = prompt;
            _command = command;
            _arg = arg;
            btnYes.Content = VCCommonFunc.Instance.ReadResourceValue("VAIOButtonResource", "Fix");
            btnNo.Content = VCCommonFunc.Instance.ReadResourceValue("VAIOButtonResource", "Cancel");
        }

        public int GetResult()
        {
            return _result;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            _result = 1;
            // The fix form runs the place to fix the check, and waits until it is closed.
            if (!string.IsNullOrEmpty(_command))
            {
                VCCommonFunc.Instance.LaunchProgramForBackup(_command, _arg, "", true);
            }
            Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            _result = 2;
            Close();
        }
    }
}
