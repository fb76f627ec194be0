/*
 * A borderless license-agreement dialog that loads an agreement file into a RichTextBox and
 * reports the user's choice as a number. The constructor's flag picks which of two agreement files
 * rtxtbox_Loaded loads, each only when its feature is available, while seabox_Loaded always tries
 * the second file. OkayButton_Click sets the result to 1 and CancelButton_Click to 0 before
 * closing, and callers read it through GetResult; closing any other way leaves the default 0.
 * move_window hands dragging over to Windows by sending a caption mouse-down.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using KeyUtilities;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Resources;
using System.Windows.Media;
using System.IO.Packaging;
using VCUtility;

namespace MiteVel
{
    public partial class VAIOEULA : Window
    {
        /// <summary>
        /// Together these make Windows treat move_window's message as a left-button press on the
        /// title bar, which starts its own window-move loop.
        /// </summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;
        public const int HT_CAPTION = 0x2;
        [DllImportAttribute("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        [DllImportAttribute("user32.dll", EntryPoint = "ReleaseCapture")]
        public static extern bool ReleaseCapture();
        private int dialogresult;
        /// <summary>
        /// Overwritten by the constructor: true makes rtxtbox_Loaded load the first agreement and
        /// false the second.
        /// </summary>
        private bool seagateorsony = true;
        private AccFunctions acc = new AccFunctions();
        private VCUtility.VCCommonFunc VCComm = VCUtility.VCCommonFunc.Instance;

        public VAIOEULA(bool tag)
        {
            InitializeComponent();
            this.seagateorsony = tag;
        }

        public int GetResult()
        {
            return this.dialogresult;
        }

        private void popup_CloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The capture is released first so the system's move loop can take the mouse; the window
        /// then follows the pointer until the button is released.
        /// </summary>
        public void move_window(Object sender, RoutedEventArgs e)
        {
            ReleaseCapture();
            SendMessage((new WindowInteropHelper(this).Handle), WM_NCLBUTTONDOWN, HT_CAPTION, 0);
        }
        private void popup_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void OkayButton_Click(object sender, RoutedEventArgs e)
        {
            this.dialogresult = 1;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.dialogresult = 0;
            this.Close();
        }

        private void rtxtbox_Loaded(object sender, RoutedEventArgs e)
        {
            if (seagateorsony == true)
            {
                try
                {
                    // Any failure, including the not-found exception from LoadFile, is swallowed;
                    // the box keeps its XAML content unless Blocks was already cleared.
                    if (VCUtility.VCCommonFunc.IsFeatureAvailable("SonyEULA"))
                    {
                        ((RichTextBox)sender).VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                        ((RichTextBox)sender).Document.Blocks.Clear();
                        this.LoadFile(VCComm.GetEulaPath("SonyEULA"), (RichTextBox)sender);

                    }
                }
                catch (Exception)
                { 
                }
            }
            else
            {
                try
                {
                    if (VCUtility.VCCommonFunc.IsFeatureAvailable("Seagate"))
                    {
                        ((RichTextBox)sender).VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                        ((RichTextBox)sender).Document.Blocks.Clear();
                        this.LoadFile(VCComm.GetEulaPath("SeagateEULA"), (RichTextBox)sender);
                    }
                }
                catch (Exception)
                {
                }
           }
        }
        /// <summary>
        /// Throws FileNotFoundException with a localized message when the path is missing. The
        /// format follows the extension case-insensitively: "eula.RTF" loads as Rtf, ".xaml" as
        /// Xaml, and any other or no extension as plain text. The whole document is replaced, and
        /// if the range cannot load that format the box is left as it was.
        /// </summary>
        public void LoadFile(string path, RichTextBox richTextBox)
        {

            if (!File.Exists(path))
                throw new FileNotFoundException(VCComm.ReadResourceValue("PELVOVANResource", "VEULAfileNotexist"));

            string extension = Path.GetExtension(path).ToUpper();
            string dataFormatToUse = DataFormats.Text;
            if (extension == ".TXT")
                dataFormatToUse = DataFormats.Text;
            else if (extension == ".XAML")
                dataFormatToUse = DataFormats.Xaml;
            else if (extension == ".RTF")
                dataFormatToUse = DataFormats.Rtf;

            using (FileStream fileStream = File.OpenRead(path))
            {
                var textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                if (textRange.CanLoad(dataFormatToUse))
                {
                    textRange.Load(fileStream, dataFormatToUse);
                }
            }
        }

        private void Window_Initialized(object sender, EventArgs e)
        {
        // Hooks the system-wide preference event so a color change reloads the background.
        SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(SystemEvents_UserPreferenceChanged);
        // The static event would keep a closed window alive, so the handler leaves with it.
        Closed += delegate { SystemEvents.UserPreferenceChanged -= SystemEvents_UserPreferenceChanged; };
            HC_LoadBackground();
        }

        /// <summary>
        /// Unlike rtxtbox_Loaded, it ignores the constructor's flag and always tries the second
        /// agreement file.
        /// </summary>
        private void seabox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (VCUtility.VCCommonFunc.IsFeatureAvailable("Seagate"))
                {
                    ((RichTextBox)sender).VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                    ((RichTextBox)sender).Document.Blocks.Clear();
                    this.LoadFile(VCComm.GetEulaPath("SeagateEULA"), (RichTextBox)sender);
                }
            }
            catch (Exception)
            {
            }
        }

        private void SystemEvents_UserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
        {
            e.ToString();
            // Only the Color category triggers a reload; other preference changes are ignored.
            if (e.Category == UserPreferenceCategory.Color)
            {
                HC_LoadBackground();
            }
        }

        private void HC_LoadBackground()
        {

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                AccFunctions accFun = new AccFunctions();
                // Passes the application-wide renderSWOption value to renderWithSoftware and
                // stores the result back; any exception is swallowed.
                Application.Current.Properties["renderSWOption"] = accFun.renderWithSoftware(this, Application.Current.Properties["renderSWOption"]);
            }
            catch { }

        }
    }
}
