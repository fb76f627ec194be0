using System.Windows;
using VCUtility;

namespace MiteVel
{
    /// <summary>
    /// The kinds of message window: a notice, a yes/no question, a notice that keeps its text as
    /// written (addresses).
    /// </summary>
    public enum VAIOBoxType
    {
        OkMsgBox = 1,
        YesNoMsgBox = 2,
        SpecialOkMsgBox = 3
    }

    /// <summary>
    /// The program's message window. GetResult is 1 for OK or Yes, 2 for No.
    /// </summary>
    public partial class VAIOBox : Window
    {
        private int _result = 2;

        public VAIOBox(string message, int type) : this(message, (VAIOBoxType)type)
        {
        }

        public VAIOBox(string message, VAIOBoxType type)
        {
            InitializeComponent();
            txtMessage.Text = message;
            VCCommonFunc vccf = VCCommonFunc.Instance;
            btnYes.Content = vccf.ReadResourceValue("VAIOButtonResource", type == VAIOBoxType.YesNoMsgBox ? "Yes" : "OK");
            btnNo.Content = vccf.ReadResourceValue("VAIOButtonResource", "No");
            btnNo.Visibility = type == VAIOBoxType.YesNoMsgBox ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// A question with a title: Yes or No.
        /// </summary>
        public VAIOBox(string title, string message) : this(message, VAIOBoxType.YesNoMsgBox)
        {
            txtTitle.Text = title;
        }

        public int GetResult()
        {
            return _result;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            _result = 1;
            Close();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            _result = 2;
            Close();
        }
    }
}
