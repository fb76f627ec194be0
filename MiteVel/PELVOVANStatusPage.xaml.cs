/*
 * Shows the flagged results from a status XML tree as a list of rows and lets the user run each
 * row's program. The constructor loads rows from the XML children whose Result attribute is
 * neither empty nor "0" and whose Clicked attribute is not "1", packing Task, Link and Arg into
 * one pipe-separated string per row. Clicking a row's button splits that string apart, launches
 * the program, drops the row, sets Clicked="1" on the matching XML children, and passes the task
 * name and report file to Check_Report. The window closes when the list empties, and callers then
 * read getStatus and FixAllClick.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using KeyUtilities;
using System.Collections.ObjectModel;
using VCUtility;

namespace MiteVel
{
    /// <summary>
    /// Interaction logic for PELVOVANStatusPage.xaml
    /// </summary>
    public partial class PELVOVANStatusPage : Window
    {

        /// <summary>
        /// Stored by the constructor; LoadItems reads it and removeItem writes Clicked flags into
        /// it, and getStatus hands back this same reference.
        /// </summary>
        KeyUtilities.XMLWrapper PELVOVANStatusXML;
        /// <summary>
        /// One list row: the task name, its description, and the Task|Link|Arg string built in
        /// LoadItems that AdvisorItemClick splits again.
        /// </summary>
        [Serializable()]
        public class lvitems
        {
            private string name;
            private string desc;
            private string func;

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raises PropertyChanged with the given name; with no handler attached it does
            /// nothing.
            /// </summary>
            protected void OnPropertyChanged(string name)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
            public lvitems(string n, string d, string f)
            {
                this.name = n;
                this.desc = d;
                this.func = f;
            }
            public string btnName
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                    OnPropertyChanged("btnName");
                }
            }
            public string btnDscrpt
            {
                get
                {
                    return desc;
                }
                set
                {
                    desc = value;
                    OnPropertyChanged("btnDscrpt");
                }
            }
            /// <summary>
            /// A Task, Link or Arg that itself contains '|' makes this split into more than three
            /// parts, and AdvisorItemClick then launches nothing.
            /// </summary>
            public string btnFunc
            {
                get
                {
                    return func;
                }
                set
                {
                    func = value;
                    OnPropertyChanged("btnFunc");
                }
            }
            /// <summary>
            /// Whether the entry's program must run elevated.
            /// </summary>
            public bool RequiresElevation { get; set; }
        }
        
        ObservableCollection<lvitems> resultLV;
        /// <summary>
        /// Set only by FixAllButton_Click; after the window closes, FixAllClick tells the caller
        /// whether Fix All was the way out.
        /// </summary>
        bool bFixAll = false;
        /// <summary>
        /// True while AdvisorItemClick runs, so a click that reaches the handler in that time is
        /// ignored.
        /// </summary>
        bool blockAllActions = false;
        public bool FixAllClick
        {
            get
            {
                return bFixAll;
            }
        }

        private AccFunctions acc = new AccFunctions();
        private VCCommonFunc VCComm = VCCommonFunc.Instance;
        private string reportFile = string.Empty;

        /// <summary>
        /// InitializeComponent must come first because it creates FixAllButton and ResultBox, and
        /// the XML must be stored before LoadItems reads it.
        /// </summary>
        public PELVOVANStatusPage(KeyUtilities.XMLWrapper xml, string reportFileName)
        {
            InitializeComponent();
            PELVOVANStatusXML = xml;
            reportFile = reportFileName;
            this.FixAllButton.Content = VCComm.ReadResourceValue("PELVOVANResource", "pelvovanStatusFixAll");
            this.LoadItems();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                AccFunctions accFun = new AccFunctions();
                // Passes the application-wide renderSWOption value to renderWithSoftware and
                // stores what it returns back; any exception is swallowed so loading goes on.
                Application.Current.Properties["renderSWOption"] = accFun.renderWithSoftware(this, Application.Current.Properties["renderSWOption"]);
            }
            catch { }
        }

        public XMLWrapper getStatus()
        {
            return PELVOVANStatusXML;
        }

        /// <summary>
        /// Example: a child with Result="2", no Clicked, Task="A", Link="p.exe" and Arg="/x"
        /// becomes a row named A with the string "A|p.exe|/x"; a Result of "" or "0", or
        /// Clicked="1", skips the child.
        /// </summary>
        private void LoadItems()
        {
            int listSize = 0;
            resultLV = new ObservableCollection<lvitems>();
            try
            {
                int childNum = PELVOVANStatusXML.NumChildren;
                for (int count = 0; count < childNum; count++)
                {
                    KeyUtilities.XMLWrapper child = PELVOVANStatusXML.GetChild(count);
                    if (child.GetAttrValue("Result") != "" && child.GetAttrValue("Result") != "0" && child.GetAttrValue("Clicked") != "1")
                    {
                        string itemDisplayName = child.GetAttrValue("Task");
                        string itemDescription = child.GetAttrValue("Description");
                        string itemFunctionToCall = itemDisplayName + "|" + child.GetAttrValue("Link") + "|" + child.GetAttrValue("Arg");
                        resultLV.Add(new lvitems(itemDisplayName, itemDescription, itemFunctionToCall));
                        listSize++;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Runs even if reading the XML threw, so the list shows the rows added before the
            // failure.
            ResultBox.ItemsSource = resultLV;
        }

        private void AdvisorItemClick(object sender, RoutedEventArgs e)
        {
            if (!blockAllActions)
            {
                blockAllActions = !blockAllActions;
                string item = ((Button)sender).Tag.ToString();
                string[] tagString = item.Split('|');
                string program = string.Empty;
                string arg = string.Empty;
                string itemFunctionToCallName = string.Empty;
                // Only an exact three-part split launches anything: "A|p.exe|/x" gives name A,
                // program p.exe and arg /x, while two or four parts leave only the empty-list
                // check below.
                if (tagString != null && tagString.Length > 0 && tagString.Length == 3)
                {
                    itemFunctionToCallName = tagString[0];
                    program = tagString[1];
                    arg = tagString[2];
                    acc.LaunchProgram(program, arg, "", true);
                    // Removal is by task name, so every row sharing that name goes, not just the
                    // clicked one.
                    removeItem(itemFunctionToCallName);
                    VCComm.Check_Report(itemFunctionToCallName,reportFile);
                }
                // ResultBox shows resultLV, so its count drops as removeItem removes rows; the
                // last removal closes the window.
                if (ResultBox.Items.Count == 0)
                {
                    this.Close();
                }
                blockAllActions = !blockAllActions;
            }
        }

        /// <summary>
        /// Matches on display name, not the full string: removes every row named itemFunc, then
        /// sets Clicked="1" on each XML child with that Task whose Result is not "0", so a later
        /// LoadItems skips it.
        /// </summary>
        private void removeItem(string itemFunc)
        {
            for (int i = 0; i < resultLV.Count; i++)
            {
                if (resultLV[i].btnName == itemFunc)
                {
                    resultLV.RemoveAt(i);
                    // The next row has moved into this index.
                    i--;
                }
            }

            int childNum = PELVOVANStatusXML.NumChildren;
            for (int count = 0; count < childNum; count++)
            {
                XMLWrapper child = PELVOVANStatusXML.GetChild(count);
                if (child.GetAttrValue("Result") != "0")
                {
                    string itemDisplayName = child.GetAttrValue("Task");
                    string itemDescription = child.GetAttrValue("Description");
                    string itemFunctionToCall = itemDisplayName + "|" + child.GetAttrValue("Link") + "|" + child.GetAttrValue("Arg");
  
                    if (itemDisplayName == itemFunc)
                    {
                        PELVOVANStatusXML.GetChild(count).UpdateAttribute("Clicked", "1");
                    }
                }
            }
        }

        /// <summary>
        /// Flags Fix All for the caller, then closes without touching the list or the XML.
        /// </summary>
        private void FixAllButton_Click(object sender, RoutedEventArgs e)
        {
            bFixAll = true;
            this.Close();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
