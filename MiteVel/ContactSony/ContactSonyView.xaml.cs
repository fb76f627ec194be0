/*
 * A page that refreshes contact data, takes its font from the startup content XML and hides
 * contact panels whose name is empty. Its hyperlink handler sends each clicked address one of
 * three ways: web links go to the URL director, addresses naming the transfer executable go
 * through the launch batch path, and anything else goes to the shell. If opening a mailto address
 * throws, a dialog shows the address instead, and tracked clicks are logged either way.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using MiteVel.IntelligentURLDirect;
using VCUtility;

namespace MiteVel.ContactSony
{
    /// <summary>
    /// Contact Sony
    /// </summary>
    public partial class ContactSonyView : Page
    {
        /// <summary>
        /// View
        /// </summary>
        public ContactSonyView()
        {
            InitializeComponent();

            //Update ContactInfo support Data
            ContactsInfo.Instance.UpdateContactInfoData();

            // The contact data refresh runs before the emptiness checks below, so they read the
            // updated names.
            FontFamily = new System.Windows.Media.FontFamily(getFontFamily());
            #region Hide contact panels with empty content
            //Hide Contact Panels if content is empty
            if (string.IsNullOrEmpty(ContactsInfo.Instance.ByPhoneName))
                ContactUsByPhonePanel.Visibility = Visibility.Collapsed;

            if (string.IsNullOrEmpty(ContactsInfo.Instance.InPersonName))
                ContactUsInPersonPanel.Visibility = Visibility.Collapsed;
            #endregion
        }

        /// <summary>
        /// Get Font Famaily
        /// </summary>
        /// <returns></returns>
        private string getFontFamily()
        {
            string _fontFamily = string.Empty;

            XmlTextReader _xmlReader = null;
            try
            {
                _fontFamily = string.Empty;
                // Reads the startup content XML node by node and keeps the text of the first
                // FontFamily element. If there is none, the result stays empty.
                _xmlReader = new XmlTextReader(App.StartupContentUri.AbsoluteUri);
                // With no resolver set, external resources such as DTDs referenced by the XML are
                // not fetched.
                _xmlReader.XmlResolver = null;

                while (_xmlReader.Read())
                {
                    if (_xmlReader.NodeType == XmlNodeType.Element)
                    {
                        if (_xmlReader.Name.Equals("FontFamily"))
                        {
                            _fontFamily = _xmlReader.ReadString();
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Closes the reader even when Read throws; the exception still reaches the
                // constructor.
                if (_xmlReader != null)
                {
                    _xmlReader.Close();
                }
            }
            return _fontFamily;
        }
        /// <summary>
        /// When the Hyperlink is click, opens the link in the default browser, email client
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Hyperlink_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The cast assumes the handler is only attached to Hyperlink elements. Tag must hold
            // boolean text, or Convert throws before the try block.
            Hyperlink objHyperlink = (Hyperlink)sender;
            //if everything tracking is allowed
            bool isTracking = Convert.ToBoolean(objHyperlink.Tag.ToString());
            string address = objHyperlink.TargetName.ToString();
            objHyperlink.ReleaseMouseCapture();
            try
            {
                // An address shorter than four characters makes Substring throw, which lands in
                // the catch below.
                string prefix = address.Substring(0, 4);
                // The comparison ignores case and matches on the first four characters, so https
                // addresses take this branch too.
                if ("http" == prefix.ToLower())
                {
                    IntelligentURLDirect.IntelligentURLDirect objDirect = new IntelligentURLDirect.IntelligentURLDirect();
                    objDirect.DirectingURL(address, false);
                }
                else if (address.Contains("VAIOTransfer.exe"))
                {
                    string transferFilePath = address;
                    if (!string.IsNullOrEmpty(transferFilePath))
                    {
                        // The working folder is everything before the last backslash, e.g.
                        // C:\A\B\t.exe gives C:\A\B. A path with no backslash throws here.
                        string folderPath = transferFilePath.Substring(0, transferFilePath.LastIndexOf(@"\"));
                        // Quotes keep a path containing spaces together as one argument.
                        string objPara = "\"" + transferFilePath + "\"";

                        VCAgentInstance.CommonAPIInstance.LaunchProgramBySessionID(VCPathManager.LaunchProcessBatPath, objPara, folderPath, false);
                    }
                }
                else
                {
                    Process.Start(address);
                }
            }
            catch
            {
                //try to fix email client notfound issue
                if (address.Contains("mailto:"))
                {
                    string mailToText = VCUtility.VCCommonFunc.Instance.ReadResourceValue("VAIOResource", "MailTo") + address.Replace("mailto:", string.Empty);
                    VAIOBox mailToBox = new VAIOBox(mailToText, VAIOBoxType.SpecialOkMsgBox);
                    mailToBox.ShowDialog();
                }
            }

            // Logging follows the try/catch, so a tracked click is logged even when opening
            // failed.
            if (isTracking)
            {
                //Tracking - Support
                Window1.LogItem("Support", address, "Click", true);
            }
        }
    }
}
