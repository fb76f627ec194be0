/*
 * Loads contact sections from a Contacts.xml file into one shared instance for display. The
 * constructor picks the file by XSD validation, then GetContactInfo reads the root's Timestamp and
 * Text and sends each section, by its Key, to one of four item collections.
 * CreateContactCollection keeps an item only if its Rule passes and its URL can be resolved, which
 * is done through RunRuleAnalyzer, UrlCheck, IsNewPathValid and GetOldAppPath. getPhoneInfo then
 * copies the first ByPhone item into the phone fields. NeedUpdate re-reads the file's Timestamp,
 * and the UpdateContactInfoData delegate clears the collections in place and reloads them, except
 * on its first call.
 */
using System.Text;
using System.IO;
using System.Xml;
using System.ServiceModel;
using System.Globalization;
using System.Collections;
using System;
using System.Collections.ObjectModel;
using KeyUtilities;
using VCUtility;

namespace MiteVel.ContactSony
{
    /// <summary>
    /// Contact item class
    /// </summary>
    public class ContactItem
    {
        /// <summary>
        /// Contact image
        /// </summary>
        public string ContactImage
        {
            get { return _contactImage; }
            set { _contactImage = value; }
        }

        /// <summary>
        /// Contact name
        /// </summary>
        public string ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }

        /// <summary>
        /// Contact description
        /// </summary>
        public string ContactDescription
        {
            get { return _contactDescription; }
            set { _contactDescription = value; }
        }

        /// <summary>
        /// Contact URL
        /// </summary>
        public string ContactURL
        {
            get { return _contactUrl; }
            set { _contactUrl = value; }
        }

        /// <summary>
        /// Log to metrics flag
        /// </summary>
        public string LogToMetrics
        {
            get { return _logToMetrics; }
            set { _logToMetrics = value; }
        }


        /// <summary>
        /// Starts as null, unlike the other strings, and stays null when the item has no Image
        /// child, so readers of ContactImage must allow for null.
        /// </summary>
        private string _contactImage = null;
        private string _contactName = string.Empty;
        private string _contactDescription = string.Empty;
        private string _contactUrl = string.Empty;
        /// <summary>
        /// Kept as text. It stays "False" unless the item's LogToMetrics attribute is non-empty, in
        /// which case that attribute string is copied unchanged.
        /// </summary>
        private string _logToMetrics = "False";
    }

    /// <summary>
    /// The collection references are created once and never reassigned; reloads clear and refill
    /// them, so anything bound to the returned collections keeps working across updates.
    /// </summary>
    class ContactsInfo
    {
        #region singleton
        private static ContactsInfo _Instance = null;
        private static Object _syncRoot = new Object();
        /// <summary>
        /// Static and shared by the process; it only makes DoUpdate skip its first call, because
        /// the constructor has already loaded the data.
        /// </summary>
        private static bool _isFirstCallUpdate = true;
        #endregion singleton

        #region public member

        /// <summary>
        /// delegate for XML update
        /// </summary>
        public delegate void UpdateContactInfoDelegate();

        #endregion public member

        #region member variables

        private ObservableCollection<ContactItem> _otherLinkCollection = new ObservableCollection<ContactItem>();
        private ObservableCollection<ContactItem> _inPersonCollection = new ObservableCollection<ContactItem>();
        private ObservableCollection<ContactItem> _onTheWebCollection = new ObservableCollection<ContactItem>();
        /// <summary>
        /// Has no public getter; it only feeds the three phone fields through getPhoneInfo.
        /// </summary>
        private ObservableCollection<ContactItem> _byPhoneCollection = new ObservableCollection<ContactItem>();
        /// <summary>
        /// Starts at DateTime.MinValue and stays there if the Timestamp attribute is missing or
        /// unparseable, so any Timestamp later found in the file counts as newer.
        /// </summary>
        private DateTime _timeStamp = new DateTime();
        /// <summary>
        /// Replaced by the root's Text attribute whenever a file is loaded; this default survives
        /// only when no file is loaded.
        /// </summary>
        private string _contactTitle = "Contact Sony";
        /// <summary>
        /// Empty means that no candidate file passed validation; then GetContactInfo loads nothing
        /// and NeedUpdateCheck returns false.
        /// </summary>
        private string _contactsFileFullPath = string.Empty;
        private string _byPhoneName = string.Empty;
        private string _inPersonName = string.Empty;
        private string _onTheWebName = string.Empty;
        private string _otherLinkName = string.Empty;
        private string _callCenterUrl = string.Empty;
        private string _byPhoneNum = string.Empty;
        private string _byPhoneBottomTxt = string.Empty;
        private string _byPhoneImage = string.Empty;
        #endregion member variables
        
        #region constructor

        /// <summary>
        /// Order matters: GetContactInfo reads the path resolved here, and getPhoneInfo needs
        /// _byPhoneCollection already filled.
        /// </summary>
        private ContactsInfo()
        {
            _contactsFileFullPath = this.GetContactXMLFilePath();     
            GetContactInfo();
            getPhoneInfo();
        }

        #endregion constructor

        #region public properties

        /// <summary>
        /// Singleton
        /// </summary>
        public static ContactsInfo Instance
        {
            // Double-checked locking: the outer test skips the lock once the instance exists, and
            // the inner test stops a second construction when two threads pass the outer test
            // together.
            get
            {
                // if first time use singleton ,new an instance
                // add lock to make sure only there is only one instance.
                if (null == _Instance)
                {
                    lock (_syncRoot)
                    {
                        if (null == _Instance)
                        {
                            _Instance = new ContactsInfo();
                        }
                    }
                }
                return _Instance;
            }
        }

        /// <summary>
        /// OtherLink collection
        /// </summary>
        public ObservableCollection<ContactItem> OtherLinkCollection
        {
            get { return _otherLinkCollection; }
        }

        /// <summary>
        /// OnTheWeb collection
        /// </summary>
        public ObservableCollection<ContactItem> OnTheWebCollection
        {
            get { return _onTheWebCollection; }
        }

        /// <summary>
        /// InPerson collection
        /// </summary>
        public ObservableCollection<ContactItem> InPersonCollection
        {
            get { return _inPersonCollection; }
        }

        /// <summary>
        /// ByPhone name
        /// </summary>
        public string ByPhoneName
        {
            get { return _byPhoneName; }
        }

        /// <summary>
        /// InPerson name
        /// </summary>
        public string InPersonName
        {
            get { return _inPersonName; }
        }

        /// <summary>
        /// OnTheWeb name
        /// </summary>
        public string OnTheWebName
        {
            get { return _onTheWebName; }
        }

        /// <summary>
        /// OtherLink name
        /// </summary>
        public string OtherLinkName
        {
            get { return _otherLinkName; }
        }

        /// <summary>
        /// time stamp
        /// </summary>
        public DateTime TimeStamp
        {
            get { return _timeStamp; }
        }

        /// <summary>
        /// ConctactInfo Title
        /// </summary>
        public string ContactTitle
        {
            get { return _contactTitle; }
        }

        /// <summary>
        /// Phone Number
        /// </summary>
        public string PhoneNum
        {
            get { return _byPhoneNum; }
        }

        /// <summary>
        /// Phone Bottom Txt
        /// </summary>
        public string PhoneBottomTxt
        {
            get { return _byPhoneBottomTxt; }
        }

        /// <summary>
        /// Phone Image
        /// </summary>
        public string ByPhoneImage
        {
            get { return _byPhoneImage; }
        }

        /// <summary>
        /// Delegate to update Contact's information
        /// </summary>
        public ContactsInfo.UpdateContactInfoDelegate UpdateContactInfoData
        {
            // Each read returns a new delegate bound to DoUpdate on this instance; invoking it
            // performs the reload.
            get{ return new UpdateContactInfoDelegate(DoUpdate); }
        }

        /// <summary>
        /// NeedUpdate property
        /// </summary>
        public bool NeedUpdate
        {
            get
            {
                // Not cached: every read opens and scans the file again.
                return NeedUpdateCheck();
            }
        }

        #endregion public properties

        #region private method
        /// <summary>
        /// Streams the file with XmlTextReader instead of loading it through XMLWrapper, and stops
        /// at the first Contacts element, so sections are never parsed here.
        /// </summary>
        private bool NeedUpdateCheck()
        {
            ////Open xml file
            bool needUpdate = false;
            XmlTextReader openReader = null;

            // No contacts file passed validation: there is nothing to reload.
            if (string.IsNullOrEmpty(_contactsFileFullPath))
            {
                return false;
            }

            try
            {
                openReader = new XmlTextReader(_contactsFileFullPath);
                openReader.WhitespaceHandling = WhitespaceHandling.None;

                while (openReader.Read())
                {
                    if (openReader.NodeType == XmlNodeType.Element)
                    {
                        //Find the latest item
                        if (openReader.Name.Equals("Contacts"))
                        {
                            string timestampStr = openReader.GetAttribute("Timestamp");

                            // Only the Timestamp of the first Contacts element is compared, read
                            // with the en-US rules of the load. If the file has none, or its time
                            // is equal to or older than the loaded one, nothing is reloaded. Only
                            // a strictly newer time sets the flag.
                            if (string.IsNullOrEmpty(timestampStr) || DateTime.Compare(DateTime.Parse(timestampStr, new CultureInfo("en-US")), _timeStamp) <= 0)
                            {
                                break;
                            }
                            needUpdate = true;
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Runs on every exit, so the file is released even when DateTime.Parse throws and
                // the exception passes to the caller.
                if (openReader != null) openReader.Close();
            }

            return needUpdate;
        }

        /// <summary>
        /// Uses only the first ByPhone item: its Link value becomes the phone number, with its
        /// Image and Content alongside. If the collection is empty the loop never runs and the
        /// three fields keep whatever values they already had.
        /// </summary>
        private void getPhoneInfo()
        {
            foreach (ContactItem item in _byPhoneCollection)
            {
                _byPhoneNum = item.ContactName;
                _byPhoneImage = item.ContactImage;
                _byPhoneBottomTxt = item.ContactDescription;
                break;
            }
        }

        /// <summary>
        /// Tries LanguagePath, then CurRegionDefLangPath, then DefaultLangPath, each with
        /// \Contacts.xml appended, and stops at the first one that validates against the contacts
        /// XSD. For example, if the language file fails and the region default passes, the
        /// default-language path is never tried.
        /// </summary>
        private string GetContactXMLFilePath()
        {
            string contactXmlFilePath = string.Empty;
            StringBuilder pathBuilder = new StringBuilder(VCCommonFunc.Instance.LanguagePath);
            pathBuilder.Append(@"\Contacts.xml");
            contactXmlFilePath = pathBuilder.ToString();

            XsdValidation validationResult = new XsdValidation(contactXmlFilePath, VCPathManager.ContactsXSDFilePath);
            if (!validationResult.Result)
            {
                pathBuilder = new StringBuilder(VCCommonFunc.Instance.CurRegionDefLangPath);
                pathBuilder.Append(@"\Contacts.xml");
                contactXmlFilePath = pathBuilder.ToString();
                validationResult = new XsdValidation(pathBuilder.ToString(), VCPathManager.ContactsXSDFilePath);

                if (!validationResult.Result)
                {
                    pathBuilder = new StringBuilder(VCCommonFunc.Instance.DefaultLangPath);
                    pathBuilder.Append(@"\Contacts.xml");
                    contactXmlFilePath = pathBuilder.ToString();
                    validationResult = new XsdValidation(contactXmlFilePath, VCPathManager.ContactsXSDFilePath);
                }
            }

            // validationResult now holds the last attempt, so the method returns empty only when
            // every attempted candidate failed.
            if (!validationResult.Result)
            {
                contactXmlFilePath = string.Empty;
            }

            return contactXmlFilePath;
        }

        /// <summary>
        /// XMLWrapper is used as a cursor: GetRoot2 moves it to the Contacts root, GetChild2(i)
        /// moves it onto the i-th section so the following GetAttrValue calls read that section,
        /// and the GetRoot2 at the end of each pass moves it back so the next index is counted from
        /// the root again.
        /// </summary>
        private void GetContactInfo()
        {
            // Without a usable file nothing is read, and the collections keep their current
            // contents, which are empty after a DoUpdate clear.
            if (!string.IsNullOrEmpty(_contactsFileFullPath) && File.Exists(_contactsFileFullPath))
            {
                ContactSectionStyle currStyle = ContactSectionStyle.UnKnown;

                XMLWrapper rootNode = new XMLWrapper();
                string timeStampStr = string.Empty;
                rootNode.LoadXmlFile(_contactsFileFullPath);
                rootNode.GetRoot2();  //Contacts node;
                timeStampStr = rootNode.GetAttrValue("Timestamp");
                _contactTitle = rootNode.GetAttrValue("Text"); 

                if (!string.IsNullOrEmpty(timeStampStr))
                {
                    // The time is read with en-US rules to match NeedUpdateCheck. A
                    // FormatException is swallowed, leaving _timeStamp at its earlier value.
                    try
                    {
                        CultureInfo provider = new CultureInfo("en-US");
                        _timeStamp = Convert.ToDateTime(timeStampStr, provider);
                    }
                    catch (System.FormatException)
                    {
                    }
                }
                
                for (int i = 0; i < rootNode.NumChildren; i++)
                {
                    if (rootNode.GetChild2(i))  //Section node;
                    {
                        // A CallCenter key maps to a style that this switch has no case for, so
                        // those sections fall to default and are skipped, like unknown keys. A
                        // repeated key appends to the same collection and overwrites that
                        // section's name.
                        currStyle = GetContactSectionStyle(rootNode.GetAttrValue("Key"));
                        switch (currStyle)
                        {
                            case ContactSectionStyle.UnKnown:
                                break;
                            case ContactSectionStyle.InPerson:
                                _inPersonName = rootNode.GetAttrValue("Text");
                                CreateContactCollection(_inPersonCollection, rootNode);
                                break;
                            case ContactSectionStyle.ByPhone:
                                _byPhoneName = rootNode.GetAttrValue("Text");
                                CreateContactCollection(_byPhoneCollection, rootNode);
                                break;
                            case ContactSectionStyle.OnTheWeb:
                                _onTheWebName = rootNode.GetAttrValue("Text");
                                CreateContactCollection(_onTheWebCollection, rootNode);
                                break;
                            case ContactSectionStyle.OtherLink:
                                _otherLinkName = rootNode.GetAttrValue("Text");
                                CreateContactCollection(_otherLinkCollection, rootNode);
                                break;
                            default:
                                break;
                        }
                    }
                    rootNode.GetRoot2();
                }
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive; note that the plural "OtherLinks" maps to
        /// OtherLink. A null or unrecognised key falls to default and yields UnKnown.
        /// </summary>
        private ContactSectionStyle GetContactSectionStyle(string key)
        {
            ContactSectionStyle returnStyle = ContactSectionStyle.UnKnown;
            switch (key)
            {
                case "ByPhone":
                    returnStyle = ContactSectionStyle.ByPhone;
                    break;
                case "CallCenter":
                    returnStyle = ContactSectionStyle.CallCenter;
                    break;
                case "InPerson":
                    returnStyle = ContactSectionStyle.InPerson;
                    break;
                case "OnTheWeb":
                    returnStyle = ContactSectionStyle.OnTheWeb;
                    break;
                case "OtherLinks":
                    returnStyle = ContactSectionStyle.OtherLink;
                    break;
                default:
                    break;
            }
            return returnStyle;

        }

        /// <summary>
        /// For each item child, the item's Rule decides whether it is considered at all. Then
        /// Image, Link or Links, and Content fill the display fields, and URL resolution decides
        /// whether the item is added.
        /// </summary>
        private void CreateContactCollection(ObservableCollection<ContactItem> contactCollection, XMLWrapper currentNode)
        {
            XMLWrapper itemNode = new XMLWrapper();
            XMLWrapper childNode = null;
            string key = string.Empty;

            bool itemIsTrue = false;

            for (int i = 0; i < currentNode.NumChildren; i++)
            {
                itemNode = currentNode.GetChild(i);
                key = itemNode.GetAttrValue("Key");
                // Reset for each item so one item's URL success does not carry over to the next.
                itemIsTrue = false;

                // An item with no Rule child passes, because RunRuleAnalyzer returns true for a
                // null node.
                if (RunRuleAnalyzer(itemNode.GetChildWithTag("Rule")))
                {
                    ContactItem oneSection = new ContactItem();

                    //log to metrics
                    string logToMetrics = itemNode.GetAttrValue("LogToMetrics");
                    if (!string.IsNullOrEmpty(logToMetrics))
                    {
                        oneSection.LogToMetrics = logToMetrics;
                    }
                   
                    //image path
                    childNode = itemNode.GetChildWithTag("Image");
                    if (childNode != null)
                    {
                        oneSection.ContactImage = childNode.GetAttrValue("Value");
                    }

                    //link
                    childNode = itemNode.GetChildWithTag("Link");
                    if (childNode != null)
                    {
                        oneSection.ContactName = childNode.GetAttrValue("Value");
                    }
                    else
                    {
                        // When there is no single Link, the name comes from the first Links child
                        // whose Rule passes; it is empty if none pass or Links is absent.
                        childNode = itemNode.GetChildWithTag("Links");
                        oneSection.ContactName = ChooseOneChild(childNode);
                    }

                    //content
                    childNode = itemNode.GetChildWithTag("Content");
                    if (childNode != null)
                    {
                        oneSection.ContactDescription = childNode.GetAttrValue("Value");
                    }

                    //url
                    childNode = itemNode.GetChildWithTag("Url");
                    string appPath = string.Empty;
                    // With a single Url the item is kept only if UrlCheck resolves it; otherwise
                    // it is dropped even though its other fields were filled.
                    if (childNode != null)//single url
                    {
                        if (UrlCheck(childNode.GetAttrValue("Value"), key, ref appPath))
                        {
                            itemIsTrue = true;
                            oneSection.ContactURL = appPath;
                        }
                    }
                    else//multi url
                    {
                        childNode = itemNode.GetChildWithTag("Urls");
                        // The first Urls child whose Rule passes and whose value resolves wins,
                        // and later children are not tried. If every child fails, itemIsTrue stays
                        // false and the item is dropped.
                        if (childNode != null && childNode.FirstChild2())
                        {
                            do
                            {
                                if (RunRuleAnalyzer(childNode.GetChildWithTag("Rule")))
                                {
                                    if (UrlCheck(childNode.GetAttrValue("Value"), key, ref appPath))
                                    {
                                        itemIsTrue = true;
                                        oneSection.ContactURL = appPath;
                                        break;
                                    }
                                }
                            } while (childNode.NextSibling2());
                        }
                        else
                        {
                            // Reached when there is neither Url nor Urls, or Urls has no children;
                            // the item is then added with an empty ContactURL.
                            itemIsTrue = true;
                        }
                    }
                    if (itemIsTrue)
                    {
                        contactCollection.Add(oneSection);
                    }
                }
            }
        }

        /// <summary>
        /// Walks the children in document order and returns the Value of the first one whose Rule
        /// passes (a child with no Rule passes). It returns empty for a null node, a node with no
        /// children, or when no rule passes.
        /// </summary>
        private string ChooseOneChild(XMLWrapper node)
        {
            string returnStr = string.Empty;
            if (node != null && node.FirstChild2())
            {
                do
                {
                    if (RunRuleAnalyzer(node.GetChildWithTag("Rule")))
                    {
                        returnStr = node.GetAttrValue("Value");
                        break;
                    }
                } while (node.NextSibling2());
            }
            return returnStr;
        }

        private bool UrlCheck(string urlValue, string key, ref string appPath)
        {
            bool result = false;
            // Cleared first because the Urls loop reuses one appPath variable across attempts, so
            // a failed attempt returns an empty path rather than an earlier one.
            appPath = string.Empty;
            try
            {
                if (!string.IsNullOrEmpty(urlValue))
                {
                    // Case-insensitive containment anywhere in the string, not a prefix test; a
                    // path that merely contains "http" takes this branch.
                    if (urlValue.ToLower().Contains("http") ||
                        urlValue.ToLower().Contains("mailto"))
                    {
                        CommonInfor commonInfor = new CommonInfor();
                        string modelName = string.Empty;
                        VCAgentInstance.CommonAPIInstance.GetModelName(ref modelName);
                        string tmpStr = modelName.Replace("-", string.Empty);
                        appPath = urlValue.Replace("*model*", tmpStr);
                        result = true;
                    }
                    else if (IsNewPathValid(urlValue, ref appPath))
                    {
                        result = true;
                    }
                    else if (GetOldAppPath(key, ref appPath))//old file path
                    {
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Looks up the item key under the PELVOVANConstant resource section and treats the value
        /// as a semicolon-separated list. The first entry that is non-empty and names an existing
        /// file wins. For example, "a.exe;;b.exe", where only b.exe exists, skips the empty entry
        /// and returns b.exe.
        /// </summary>
        private bool GetOldAppPath(string key, ref string appPath)
        {
            bool result = false;
            VCCommonFunc commonFunc = VCCommonFunc.Instance;
            string appPaths = commonFunc.ReadResourceValue("PELVOVANConstant", key);
            if (!string.IsNullOrEmpty(appPaths))
            {
                foreach (string path in appPaths.Split(";".ToCharArray()))
                {
                    if (!string.IsNullOrEmpty(path) && File.Exists(path))
                    {
                        appPath = path;
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Prefixes the partial path with the ProgramFiles(x86), ProgramFiles and ProgramData
        /// folders, each followed by a backslash, and returns the first of those candidates that
        /// exists. For example, "Tool\run.exe" with ProgramFiles(x86) set to C:\Program Files (x86)
        /// is checked first as C:\Program Files (x86)\Tool\run.exe.
        /// </summary>
        private bool IsNewPathValid(string partialPath, ref string fullPath)
        {
            bool result = true;
            string programFilesPathX86 = string.Empty;
            string programFilesPath = string.Empty;
            string programDataPath = string.Empty;
            IDictionary dicEnvir = Environment.GetEnvironmentVariables();
            try
            {
                // A missing variable makes the Hashtable indexer return null, and ToString then
                // throws; the catch leaves this prefix empty, so that candidate becomes the bare
                // partial path.
                programFilesPathX86 = dicEnvir["ProgramFiles(x86)"].ToString() + @"\";
            }
            catch (System.Exception)
            {
            }

            try
            {
                programFilesPath = dicEnvir["ProgramFiles"].ToString() + @"\";
            }
            catch (System.Exception)
            {
            }

             try
            {
                programDataPath = dicEnvir["ProgramData"].ToString() + @"\";
            }
            catch (System.Exception)
            {
            }
            programFilesPathX86 += partialPath;
            programFilesPath += partialPath;
            programDataPath += partialPath;
            // When two of these variables point to the same folder, the earlier check wins; the
            // result is the same path either way.
            if (File.Exists(programFilesPathX86))
            {
                fullPath = programFilesPathX86;
            }
            else if (File.Exists(programFilesPath))
            {
                fullPath = programFilesPath;
            }
            else if (File.Exists(programDataPath))
            {
                fullPath = programDataPath;
            }
            else
            {
                // Cleared so a caller never receives a stale path on failure.
                fullPath = string.Empty;
                result = false;
            }
            return result;
        }

        /// <summary>
        /// A null rule node means the item is unrestricted and yields true. Otherwise the Type
        /// attribute picks the machine-ID or date analyzer from the factory, and that analyzer's
        /// result is returned.
        /// </summary>
        private bool RunRuleAnalyzer(XMLWrapper ruleNode)
        {
            bool result = true;
            if (ruleNode != null)
            {
                RuleAnalyzer analyzer = null;

                switch (ruleNode.GetAttrValue("Type"))
                {
                    case "MachineID":
                        analyzer = RuleAnalyzerFactory.CreateRuleAnalyzer(ruleNode, RuleAnalyzerCategory.MACHINEID_CHECK);
                        break;
                    case "Date":
                        analyzer = RuleAnalyzerFactory.CreateRuleAnalyzer(ruleNode, RuleAnalyzerCategory.DATE_CHECK);
                        break;
                    default:
                        break;
                }
                result = analyzer.RunRuleAnalyzer();
            }
            return result;
        }

        /// <summary>
        /// Reuses the file path chosen in the constructor; it is not re-validated here. Later calls
        /// clear all four collections in place, so bound views see the items removed and re-added,
        /// then reload and refresh the phone fields.
        /// </summary>
        private void DoUpdate()
        {
            if (!_isFirstCallUpdate)
            {
                this.InPersonCollection.Clear();
                this.OnTheWebCollection.Clear();
                this.OtherLinkCollection.Clear();
                this._byPhoneCollection.Clear();
                GetContactInfo();
                getPhoneInfo();
            }
            // Set after every call, so only the very first invocation is skipped.
            _isFirstCallUpdate = false;
        }
        #endregion private method
    }
}
