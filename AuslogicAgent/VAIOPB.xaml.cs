using System;
using System.Windows;
using System.Windows.Threading;
using VCUtility;

namespace AuslogicAgent
{
    /// <summary>
    /// The progress window: shows the progress text and percentage of the registry values PBText
    /// and PBPercent, and lets the user ask to cancel.
    /// </summary>
    public partial class VAIOPB : Window
    {
        private volatile bool _cancelTrigger;
        private readonly DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Whether a message window is showing over this one.
        /// </summary>
        public bool msgShow;

        public VAIOPB() : this(string.Empty)
        {
        }

        public VAIOPB(string title)
        {
            InitializeComponent();
            txtTitle.Text = title;
            btnCancel.Content = VCCommonFunc.Instance.ReadResourceValue("VAIOButtonResource", "Cancel");
            _timer.Interval = TimeSpan.FromMilliseconds(500);
            _timer.Tick += delegate
            {
                txtStatus.Text = VCCommonFunc.GetRegistryValue("PBText");
                int percent;
                if (int.TryParse(VCCommonFunc.GetRegistryValue("PBPercent"), out percent))
                {
                    pbProgress.Value = percent;
                }
            };
            _timer.Start();
        }

        /// <summary>
        /// Set when the user cancels; read and set by the workers.
        /// </summary>
        public bool CancelTrigger
        {
            get { return _cancelTrigger; }
            set { _cancelTrigger = value; }
        }

        public void disableCancelButton(bool disable)
        {
            btnCancel.IsEnabled = !disable;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CancelTrigger = true;
            btnCancel.IsEnabled = false;
        }
    }
}
