/*
 * Builds an HTML health report from an XML results file. The constructor loads the results XML,
 * the region's localized string table, the localized names of the check items and the
 * performance-monitor state. GenerateHtml then reads an HTML template and fills its $name$
 * placeholders with localized text and with table-row fragments built from the XML. It checks free
 * disk space, copies the image folder beside the output and writes the page. One constructor
 * writes to a caller-chosen export path; the other writes under ProgramData and adds in-page
 * action links that call a LaunchApp script function.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Windows;

using KeyUtilities;
using VCUtility;

namespace MiteVel
{
    /// <summary>
    /// All report state lives in fields filled over the life of one instance; the section strings,
    /// htmlText and globalCounter are only ever added to, never reset.
    /// </summary>
    class HTMLReport
    {
        #region Variable Declaration
        /// <summary>
        /// Template whose $name$ tokens ReplaceTemplate swaps for localized text and generated
        /// HTML.
        /// </summary>
        string reportTempPath = VCPathManager.InstallFolderPath + "html\\reportTemplate.html";
        /// <summary>
        /// reportPath is this folder joined to the report name by plain concatenation, so any
        /// separator has to come from one of the two parts.
        /// </summary>
        string reportFolder = VCPathManager.ReportFolderPath;
        string cultureFolder = VCPathManager.InstallFolderPath + "langregion\\";
        /// <summary>
        /// The leading backslash joins this name onto the region folder name in culturePath.
        /// </summary>
        string cultureFileName = "\\startup_content.xml";        
        string reportFileName = string.Empty;
        string reportPath = string.Empty;
        string generationHTMLPath = string.Empty;
        string culturePath = string.Empty;
        string imagesPath = string.Empty;
        string currentculture = string.Empty;
        string currentregion = string.Empty;
        /// <summary>
        /// Three-state flag set by CheckPerformance: "0" when the first Performance child is tagged
        /// TurnOn, "2" when there is no Performance data, and "1" otherwise. The section builders
        /// pick their rows from it.
        /// </summary>
        string performanceOn = "1";
        /// <summary>
        /// Set only by the ProgramData constructor, so it stays empty in export mode.
        /// </summary>
        string windowsCrash = string.Empty;
        /// <summary>
        /// Appended to the ProgramData value to form the output folder of the non-export
        /// constructor.
        /// </summary>
        string provisionalPath = "\\Sony Corporation\\PELVOVAN Care\\html\\";

        /// <summary>
        /// These color names double as image base names: CreateNewElement builds
        /// images\&lt;color&gt;.png from them, and the group colors are written into
        /// $securitycolor$ and the other group-color tokens.
        /// </summary>
        string normalColor = "green";
        string warningColor = "yellow";
        string errColor = "red";
        /// <summary>
        /// The four group colors start as red, and ShowColor overwrites them only in the cases it
        /// handles.
        /// </summary>
        string securitycolor = "red";
        string settingscolor = "red";
        string updatescolor = "red";
        string maintenancecolor = "red";
        /// <summary>
        /// Defaults that SetFontSize replaces with DPI-scaled sizes before the font-size tokens are
        /// substituted.
        /// </summary>
        string fontsize = "9pt";
        string fontsize2 = "10pt";
        string fontsize3 = "12pt";

		/// <summary>
		/// Every top-level file here is copied into imagesPath, and its size counts toward the
		/// space check.
		/// </summary>
		string sourceImagesPath = VCPathManager.InstallFolderPath + "html\\images";

        /// <summary>
        /// Bumped once per CreateNewElement call, so rows are numbered 1, 2, 3… across all sections
        /// in the order ReplaceTemplate builds them. The numbers keep the healthTitle, healthImg,
        /// healthText and healthClick names unique.
        /// </summary>
        int globalCounter;

        /// <summary>
        /// GDI index for logical pixels per inch along the screen height.
        /// </summary>
        const int LOGPIXELSY = 88;

        VCCommonFunc vcCommon = new VCCommonFunc();
        StringBuilder htmlText = new StringBuilder();
        /// <summary>
        /// Localized strings keyed by the key attribute of each child of the indexHTML node; a
        /// missing key reads as empty through GetCultureValueByKey.
        /// </summary>
        Dictionary<string, string> strLocal = new Dictionary<string, string>();
        XMLWrapper reportXML = new XMLWrapper();
        string fontFamily = "Trebuchet MS";

        /// <summary>
        /// GetDPI uses this to read the screen's vertical DPI.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        static extern int GetDeviceCaps(IntPtr hdc, int Index);
        /// <summary>
        /// CheckRemainingSpace uses the first out value, the bytes free to the calling user.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "GetDiskFreeSpaceEx")]
        static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out ulong lpFreeBytesAvailable, out ulong lpTotalNumberOfBytes, out ulong lpTotalNumberOfFreeBytes);
		
		/// <summary>
		/// These arrays hold the localized display names of each check group. ShowReport and
		/// ShowReportResult compare them with each check's Task attribute, so the XML's Task values
		/// must match the culture file's text exactly.
		/// </summary>
		string[] security = new string[3];
        string[] settings = new string[5];
        string[] updates = new string[3];
		#endregion

        string[] maintenance = new string[8];
        /// <summary>
        /// Each section string is filled by one builder and then substituted once into its own
        /// placeholder.
        /// </summary>
        string startupInfor = string.Empty;
        string startupAdvanceInfor = string.Empty;
        string hardDiskInfo = string.Empty;
        string performance = string.Empty;
        string securityInfor = string.Empty;
        string settingsInfo = string.Empty;
        string updatesInfo = string.Empty;
        string maintenanceInfo = string.Empty;
        /// <summary>
        /// Result of loading the results XML; ShowColor returns -1 and GenerateHtml returns false
        /// when this is false.
        /// </summary>
        bool bSourceFileLoaded = false;
        /// <summary>
        /// True for the export constructor. It drops the action links and the refresh() start call,
        /// keeps an existing images folder and turns on the free-space check. It also hides the
        /// e-support buttons.
        /// </summary>
        bool bExportFlg = true;

		/// <summary>
		/// GetHardDiskInfo sets this from each HardDisk node. CreateNewElement renders in monospace
		/// any row whose help topic equals this field's current value. Until GetHardDiskInfo has
		/// run the field is empty, so earlier rows passing an empty topic also match.
		/// </summary>
		string hardDiskHelpTopic = String.Empty;

        #region Public Functions
        /// <summary>
        /// Export-mode constructor: generationPath is the full path of the HTML file to write, and
        /// the images go into an images folder beside it.
        /// </summary>
        public HTMLReport(String generationPath, string report, string htmlName)
        {
            bExportFlg = true;
            this.generationHTMLPath = generationPath;
            this.reportFileName = report;
            // Example: "D:\out\r.html" gives the last backslash before "r.html", so the folder is
            // "D:\out\images". A path with no backslash makes Remove(-1) throw.
            int start = this.generationHTMLPath.LastIndexOf('\\');
            this.imagesPath = this.generationHTMLPath.Remove(start) + "\\images";

            reportPath = reportFolder + report;

            currentregion = "NotVOA";
            // Only the NA region is marked "VOA". That mark enables the background-programs row,
            // the red legend cell and the e-support buttons, and it is written into
            // $currentregion$.
            if (CommonInfor.GetRegionEnumValue() == RegionID.NA)
            {
                currentregion = "VOA";
            }
            // Builds install\langregion\<RegionFolder>\startup_content.xml.
            culturePath = cultureFolder + vcCommon.RegionFolder + cultureFileName;
            // The order matters: CheckPerformance reads the XML loaded by LoadReportInfo, and
            // LoadSystemCare takes its names from the strings LoadCulture fills.
            LoadReportInfo();
            LoadCulture();
            LoadSystemCare();
            CheckPerformance();
        }

        /// <summary>
        /// Non-export constructor: the page goes to a fixed folder under ProgramData with images
        /// beside it, and the action links are included.
        /// </summary>
        public HTMLReport(string report, string htmlName)
        {
            bExportFlg = false;
            // GetEnvironmentVar returns empty when the variable is missing, which leaves a path
            // relative to the working directory.
            this.generationHTMLPath = GetEnvironmentVar("ProgramData") + provisionalPath + htmlName;
            imagesPath = GetEnvironmentVar("ProgramData") + "\\Sony Corporation\\PELVOVAN Care\\html\\images";
            this.reportFileName = report;

            reportPath = reportFolder + report;

            currentregion = "NotVOA";
            if (CommonInfor.GetRegionEnumValue() == RegionID.NA)
            {
                currentregion = "VOA";
            }
            culturePath = cultureFolder + vcCommon.RegionFolder + cultureFileName;
            // Built in the same star-separated form as the Link*Arg*Task commands in ShowReport,
            // with spaces turned into %20 in the same way. This command string feeds the LaunchApp
            // links for failure and backup rows.
            windowsCrash = GetEnvironmentVar("windir") + "\\system32\\control.exe*/name Microsoft.ProblemReportsAndSolutions";
            windowsCrash = windowsCrash.Replace(" ", "%20");
            LoadReportInfo();
            LoadCulture();
            LoadSystemCare();
            CheckPerformance();
        }

        /// <summary>
        /// Sets the four group colors from ShowReportResult and returns how many groups are fully
        /// fine (0 to 4), or -1 when the XML did not load. Example: security 0, settings -1,
        /// updates 1, maintenance 0 give green, yellow, yellow and green, and the method returns 2.
        /// </summary>
        public int ShowColor()
        {
            if (!bSourceFileLoaded)
                return -1;

            int iStatus = 0;
            int count = 0;

            iStatus = ShowReportResult(security);
            if (iStatus == 0 )
            {
                securitycolor = normalColor;
                count = count + 1;
            }
            // A status of 1 matches neither branch for security or settings, so that color keeps
            // its previous value, which is red on a fresh instance.
            if(iStatus == -1)
            {
                securitycolor = warningColor;
            }


            iStatus = ShowReportResult(settings);
            if (iStatus == 0)
            {
                settingscolor = normalColor;
                count = count + 1;
            }
            if (iStatus == -1)
            {
                settingscolor = warningColor;
            }
			
            // For updates and maintenance, any non-zero status, 1 included, gives yellow, so these
            // two groups are never set to red here.
            iStatus = ShowReportResult(updates);
            if (iStatus == 0)
            {
                updatescolor = normalColor;
                count = count + 1;
            }
            else
            {
                updatescolor = warningColor;
            }

            iStatus = ShowReportResult(maintenance);
            if (iStatus == 0)
            {
                maintenancecolor = normalColor;
                count = count + 1;
            }
            else
            {
                maintenancecolor = warningColor;
            }

            return count;
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Get Environment Variable
        /// </summary>
        private string GetEnvironmentVar(string key)
        {
            string strPath = string.Empty;
            try
            {
                IDictionary environmentVariables = Environment.GetEnvironmentVariables();
                strPath = environmentVariables[key].ToString();
            }
            catch (Exception ex)
            {
            }
            return strPath;
        }

        /// <summary>
        /// Load report information
        /// </summary>
        private void LoadReportInfo()
        {
            reportXML = new XMLWrapper();
            bSourceFileLoaded = reportXML.LoadXmlFile(reportPath);
        }

        /// <summary>
        /// Fills strLocal from the key and value attributes of the children of indexHTML. Keys must
        /// be unique, because Dictionary.Add throws on a repeat and nothing here catches it, so the
        /// constructor would fail.
        /// </summary>
        private void LoadCulture()
        {
            XMLWrapper langXML = new XMLWrapper();
            langXML.LoadXmlFile(culturePath);
            XMLWrapper mainApp = langXML.FindChild("indexHTML");
            int num = mainApp.NumChildren;
            for (int i = 0; i < num; i++)
            {
                strLocal.Add(mainApp.GetChild(i).GetAttrValue("key"), mainApp.GetChild(i).GetAttrValue("value"));
            }
            // The language XML is only needed to fill the dictionary, so it is released here.
            langXML.Clear();
        }

        /// <summary>
        /// A missing key yields an empty string, so an untranslated token or label renders as blank
        /// instead of failing.
        /// </summary>
        private string GetCultureValueByKey(string key)
        {
            if (strLocal.ContainsKey(key))
                return strLocal[key];
            return string.Empty;
        }

        /// <summary>
        /// System care checkup items
        /// </summary>
        private void LoadSystemCare()
        {
            security[0] = GetCultureValueByKey("Firewall");
            security[1] = GetCultureValueByKey("Antispyware");
            security[2] = GetCultureValueByKey("Antivirus");
            

            settings[0] = GetCultureValueByKey("Internetsecuritysettings");
            settings[1] = GetCultureValueByKey("UserAccountControlsettings");
            settings[2] = GetCultureValueByKey("InternetConnectivity");
            settings[3] = GetCultureValueByKey("WindowsAutomaticUpdatesettings");
            settings[4] = GetCultureValueByKey("DeviceManager");
            

            updates[0] = GetCultureValueByKey("PELVOVANUpdate");
            updates[1] = GetCultureValueByKey("WindowsUpdate");
            updates[2] = GetCultureValueByKey("SelfHeal");
            

            maintenance[0] = GetCultureValueByKey("MyMemoryCenter");
            maintenance[1] = GetCultureValueByKey("BackupFiles");
            maintenance[2] = GetCultureValueByKey("Windowsrestorepoint");
            maintenance[3] = GetCultureValueByKey("DiskDefrag");
            maintenance[4] = GetCultureValueByKey("DiskCleaner");
            maintenance[5] = GetCultureValueByKey("RegistryDefrag");
            maintenance[6] = GetCultureValueByKey("RegistryCleaner");
            maintenance[7] = GetCultureValueByKey("CreateRDVD");
        }

        /// <summary>
        /// Looks only at the first Performance node's first child. With no node or no children the
        /// flag becomes "2"; a first child tagged TurnOn gives "0"; anything else leaves the
        /// default "1".
        /// </summary>
        private void CheckPerformance()
        {
            XMLWrapper perfXML = reportXML.GetNthChildWithTag("Performance", 0);
            string strName = string.Empty;
            if (perfXML == null || perfXML.NumChildren == 0)
            {
                performanceOn = "2";
                return;
            }
            strName = perfXML.GetChild(0).Tag;
            if (strName.Equals("TurnOn"))
                performanceOn = "0";
        }

        /// <summary>
        /// Rates one group by scanning every check child of the VC node whose Task equals a name in
        /// the array. Only unclicked checks with a non-zero Result count. It returns 0 when none
        /// count, -1 when every counted Result is "101", and 1 as soon as any other Result appears.
        /// </summary>
        private int ShowReportResult(string[] task)
        {
            int status = 0;
            int i;
            int j;
            string strResult;
            string strClicked;
            XMLWrapper logXML = reportXML.GetChildWithTag("VC");
            XMLWrapper itemXML = new XMLWrapper();

            for (i = 0; i < logXML.NumChildren; i++)
            {
                itemXML = logXML.GetChild(i);
                if (itemXML.Tag.Equals("check"))
                {
                    for (j = 0; j < task.Length; j++)
                    {
                        if (itemXML.GetAttrValue("Task").Equals(task[j]))
                        {
                            strResult = itemXML.GetAttrValue("Result");
                            strClicked = itemXML.GetAttrValue("Clicked");
                            // A non-zero Clicked value means the item was reviewed, so it is
                            // ignored here, just as ShowReport shows it as green.
                            if (!strResult.Equals("0") && strClicked.Equals("0"))
                            {
                                // Once status is 1 it stays 1. Example: Results "101" then "5"
                                // give -1 then 1, and "5" then "101" give 1 then 1.
                                if (strResult.Equals("101") && status != 1)
                                {
                                    status = -1;
                                }
                                else
                                {
                                    status = 1;
                                }
                            }
                        }
                    }                    
                }
            }
            return status;
        }

        /// <summary>
        /// Returns one block of table rows: a title row, a hidden healthTitleN input and a row with
        /// the status image, the paragraph and, in non-export mode, links chosen by the result
        /// code. Color comes from the result: "0" is green, "101" yellow, empty, "Battery" or "VHD"
        /// get no image, and any other value is red.
        /// </summary>
        private string CreateNewElement(string title, string result, string paragraph, string command, string helpTopic, bool suppressRed)
        {
            string tempString = string.Empty;
            string color = string.Empty;
            string help = @"javascript:LaunchApp('Help*" + helpTopic + "')";
            // Drops one trailing <br>. The test uses the first occurrence, so a paragraph that
            // starts with <br> keeps its trailing one. Example: "a<br>b<br>" has length 10 and its
            // last <br> at 6, so it becomes "a<br>b".
            if (paragraph.IndexOf("<br>") > 0)
            {
                int lastIndex = paragraph.LastIndexOf("<br>");
                if (lastIndex == paragraph.Length - 4)
                {
                    paragraph = paragraph.Substring(0, paragraph.Length - 4);
                }
            }

            // The counter is bumped before it is used, so the first row is numbered 1.
            globalCounter = globalCounter + 1;


            if (result.Equals("0"))
            {
                color = normalColor;
            }
            else if(result.Equals("101"))
            {
                color = warningColor;
            }
            else if (string.IsNullOrEmpty(result) || result.Equals("Battery") || result.Equals("VHD"))
            {
                color = "";
            }
            else
            {
                color = errColor;
            }

            // Updates and maintenance pass true, so their failing items show yellow instead of
            // red.
            if (suppressRed && color.Equals(errColor))
            {
                color = warningColor; 
            }

            tempString = tempString + "<tr><td colspan=\"3\" class=\"dynamictitle\">" + title + "</td></tr>"
                        + "<tr><td><input type=\"hidden\" value=\"" + title + "\" name=\"healthTitle" + globalCounter + "\"/></td></tr>"
                        + "<tr>";
            // With no color there is no image cell, so the paragraph cell shifts left.
            if (!string.IsNullOrEmpty(color))
            {
                tempString = tempString + "<td style=\"width: 10px\" valign=\"top\"><img name=\"healthImg" + globalCounter + "\" alt=\"\" src=\"images\\" + color + ".png\" align=\"top\" />";
			}
			// A VHD row spans all three columns because it has no image cell.
			if (result.Equals("VHD"))
            {
                tempString = tempString + "<td colspan=\"3\" valign='top' class='infoparagraph'><div id=\"healthText" + globalCounter + "\" >" + paragraph + "</div>";
            }
            else
            {
				// Hard-disk rows use a fixed-width font so the usage bars of several disks line
				// up.
				if (helpTopic.Equals(hardDiskHelpTopic))
				{
                	tempString = tempString + "<td valign='top' class='infoparagraph'><div id=\"healthText" + globalCounter + "\" style=\"font-family:Courier New;\" >" + paragraph + "</div>";
				}
				else
				{
					tempString = tempString + "<td valign='top' class='infoparagraph'><div id=\"healthText" + globalCounter + "\" >" + paragraph + "</div>";					
				}
            }

            // Export mode adds no links, so the saved page carries no script actions.
            if (!bExportFlg)
            {
                // An empty result or "0" needs no action, so the row gets only the help link.
                if (string.IsNullOrEmpty(result) || result.Equals("0"))
                {
                    tempString = tempString + "<a href=\"" + help + "\">" + GetCultureValueByKey("MoreInfo") + "</a>";
                }
                else if (result.Equals("102"))
                {
                    tempString = tempString + "<div style=\"float: left; text-align: left;\">";
                    tempString = tempString + "<a href=\"" + help + "\">" + GetCultureValueByKey("MoreInfo") + "</a>";
                    tempString = tempString + "</div><br/>";
                    tempString = tempString + "<div style=\"float: left; text-align: left;\"id=\"healthFixIssue" + globalCounter + "\">";
                    tempString = tempString + "<a href=\"javascript:LaunchApp('healthClick" + globalCounter + "', '" + windowsCrash + "*" + GetCultureValueByKey("BackupFiles") + "')\">" + GetCultureValueByKey("WindowsBackupRestoreCenter") + "</a><br />";
                    tempString = tempString + "<a href=\"javascript:LaunchApp('healthClick" + globalCounter + "', 'RemoveBackup*m*" + GetCultureValueByKey("BackupFiles") + "')\">" + GetCultureValueByKey("Donotcheckthissetting") + "</a><br />";
                    tempString = tempString + "<br/></div>";
                }
                else if (result.Equals("104"))
                {
                    tempString = tempString + "<p><a href=\"javascript:LaunchApp('RecoverPerformance')\">" + GetCultureValueByKey("Clickhere") + "</a> " + GetCultureValueByKey("toturniton") + "</a><br /></p>";
                    tempString = tempString + "<a href=\"" + help + "\">" + GetCultureValueByKey("MoreInfo") + "</a>";
                }
                else if (result.Equals("Battery"))
                {
                    tempString = tempString + "<a href=\"" + help + "\">" + GetCultureValueByKey("MoreInfo") + "</a>";
                    if (!string.IsNullOrEmpty(command.Split('*')[0]))
                    {
                        tempString = tempString + "&nbsp;&nbsp;|&nbsp;&nbsp;<a name='healthClick" + globalCounter + "' href=\"javascript:LaunchApp('ChangeSettings', '" + command + "')\" >" + GetCultureValueByKey("ChangSettiongs") + "</a>";
                    }
                }
				else if (result.Equals("VHD"))
				{
					if(tempString == null)
					{
						tempString = "";
					}
				}
				else
                {
                    tempString = tempString + "<div style=\"float: left; text-align: left;\">";
                    tempString = tempString + "<a href=\"" + help + "\">" + GetCultureValueByKey("MoreInfo") + "</a>&nbsp;&nbsp;" + "</div>";
                    tempString = tempString + "<div style=\"float: left; text-align: left;\" id=\"healthFixIssue" + globalCounter + "\">";
                    // Each ' becomes three backslashes and a quote, so the command cannot close
                    // the single-quoted JavaScript argument it is placed in.
                    command = command.Replace("'", @"\\\'");
                    tempString = tempString + "|&nbsp;&nbsp;<a name='healthClick" + globalCounter + "' href=\"javascript:LaunchApp('healthClick" + globalCounter + "', '" + command + "')\" >" + GetCultureValueByKey("Clickhere") + "</a> " + GetCultureValueByKey("tocorrecttheissue") + "</div>";
                }
            }
            // Every block ends with two breaks and closes its row, whichever branch ran.
            tempString = tempString + "<br /><br />";
            tempString = tempString + "</td></tr>";
            return tempString;
        }

        /// <summary>
        /// Builds the startup section. When performanceOn is "0" it emits one disabled row with
        /// result "104". Otherwise it gathers BootTime and TotalStartupApp data from every
        /// Performance node, emits a not-available row for "2", and for "1" emits boot-time and
        /// app-count rows plus a link row.
        /// </summary>
        private void GetStartupInfo()
        {
            if (!performanceOn.Equals("0"))
            {
                int count1 = 0;
                int count2 = 0;
                int hasPerformance = 0;
                string bootName = string.Empty;
                string appName = string.Empty;
                string bootHelpTopic = string.Empty;
				string appHelpTopic = String.Empty;

                XMLWrapper child = new XMLWrapper();
                XMLWrapper grandChild = new XMLWrapper();

                for (count1 = 0; count1 < reportXML.NumChildren; count1++)
                {
                    child = reportXML.GetChild(count1);
                    if (child.Tag.Equals("Performance"))
                    {
                        hasPerformance = hasPerformance + 1;
                        for (count2 = 0; count2 < child.NumChildren; count2++)
                        {
                            grandChild = child.GetChild(count2);
                            if (grandChild.Tag.Equals("BootTime"))
                            {
                                // Values from the XML are HTML-encoded, but the localized labels
                                // are not. Several BootTime nodes are joined with no separator,
                                // and the last help topic wins.
                                bootName = bootName + GetCultureValueByKey("FirstBootTime") + " = " + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("first")) + "<BR/>" + GetCultureValueByKey("AverageMonthBootTime") + " = " + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("time"));
                                bootHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            }
                            if (grandChild.Tag.Equals("TotalStartupApp"))
                            {
                                appName = appName + GetCultureValueByKey("TotalStartupApplications") + " = " + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("apps")) + "<br>";
                                appHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            }
                        }
                    }
                }

                if (performanceOn.Equals("2"))
                {
                    // Two rows can't be built without data, so this replaces the whole section.
                    startupInfor = startupInfor + CreateNewElement(GetCultureValueByKey("PerformanceMonitor"), string.Empty, GetCultureValueByKey("PerformanceMonitornotavail"), string.Empty, "MainMenu", false);
                    return;
                }

                if (hasPerformance > 0)
                {                    
                    // The appended <br> is the only lowercase one in bootName, so CreateNewElement
                    // strips it again; its case-sensitive search does not match the <BR/> inside.
                    startupInfor = startupInfor + CreateNewElement(GetCultureValueByKey("WindowsStartupTime"), string.Empty, bootName + "<br>", string.Empty, bootHelpTopic, false);
                    startupInfor = startupInfor + CreateNewElement(GetCultureValueByKey("TotalStartupApplications"), string.Empty, appName, string.Empty, appHelpTopic, false);

                    // The link row has no counter and no status image, so it sits outside the
                    // numbered rows.
                    startupInfor = startupInfor + @"<tr><td colspan='3' class='infoparagraphLink'><a href='javascript:MoreDetails(6)';>" + GetCultureValueByKey("GoMaintenance") + "</a></td></tr>";
                }
                
            }
            else
            {
                startupInfor = startupInfor + CreateNewElement(GetCultureValueByKey("PerformanceMonitor"), "104", GetCultureValueByKey("PerformanceMonitordisabled"), string.Empty, "MainMenu", false);
            }
        }

        /// <summary>
        /// Builds the shutdown-time row from every ShutdownTime child of every Performance node.
        /// Unlike the startup section it runs whatever performanceOn says, and it emits nothing
        /// when there is no Performance node.
        /// </summary>
        private void GetStartupAdvanceInfo()
        {
            int count1 = 0;
            int count2 = 0;
            int hasPerformance = 0;
            string shutdownName = string.Empty;
            string shutdownHelpTopic = string.Empty;

            XMLWrapper child = new XMLWrapper();
            XMLWrapper grandChild = new XMLWrapper();

            for (count1 = 0; count1 < reportXML.NumChildren; count1++)
            {
                child = reportXML.GetChild(count1);
                if (child.Tag.Equals("Performance"))
                {
                    hasPerformance = hasPerformance + 1;
                    for (count2 = 0; count2 < child.NumChildren; count2++)
                    {
                        grandChild = child.GetChild(count2);
                        if (grandChild.Tag.Equals("ShutdownTime"))
                        {
                            shutdownName = shutdownName + GetCultureValueByKey("FirstShutdownTime") + " = " + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("first")) + "<BR/>" + GetCultureValueByKey("AverageMonthShutdownTime") + " = " + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("time"));
                            shutdownHelpTopic = grandChild.GetAttrValue("HelpTopic");
                        }
                    }
                }
            }
            if (hasPerformance > 0)
            {
				// An absent or empty topic falls back to StartupPerformance so the help link still
				// has a target.
				if(string.IsNullOrEmpty(shutdownHelpTopic))
				{
				    shutdownHelpTopic = "StartupPerformance";
				}
                startupAdvanceInfor = startupAdvanceInfor + CreateNewElement(GetCultureValueByKey("WindowsShutdownTime"), string.Empty, shutdownName + "<br>", string.Empty, shutdownHelpTopic, false);
            }
        }

        /// <summary>
        /// Scans the VC node's children for HardDisk, Network, InternalBatteryHealth, BatteryHealth
        /// and BatteryBCF nodes and builds their HTML. The rows emitted then depend on
        /// performanceOn: the full set for "1", one not-available row for "2" and one disabled row
        /// for "0".
        /// </summary>
        private void GetHardDiskInfo()
        {
            int usage;
            int index = 0;
            int count2 = 0;
            GetDPI();
			
			// On and off orb images for the four-step battery gauge; the disabled orb fills
			// columns above the current level.
			string orbOn1_green = @"images/orb_green_on.png";
			string orbOn2_green = @"images/orb_green_off.png";
			string orbOn1_yellow = @"images/orb_yellow_on.png";
			string orbOn2_yellow = @"images/orb_yellow_off.png";
			string orbOn1_red = @"images/orb_red_on.png";
			string orbOn2_red = @"images/orb_red_off.png";
			string orbOff = @"images/Orb_disable.png";

            string diskID = string.Empty;
            string strDisk = string.Empty;
            string strNetwork = string.Empty;
            string strBattery = string.Empty;
            string strBCF = string.Empty;
            string strBCFBat = string.Empty;
            string strBCFHelpTopic = string.Empty;
			string strBCFLink = String.Empty;
            string strNetworkHelpTopic = string.Empty;
            string strBatteryHelpTopic = string.Empty;
			string strBatteryLife = string.Empty;
            string BATLife = string.Empty;

            string BATPercent = string.Empty;
            string ip;
            string gw;
            string ping;
            XMLWrapper child = reportXML.GetNthChildWithTag("VC", 0);
            XMLWrapper grandChild = new XMLWrapper();
            string temp = string.Empty;


            for (count2 = 0; count2 < child.NumChildren; count2++)
            {
                grandChild = child.GetChild(count2);
				
                // Check Disk Items
                if (child.GetChild(count2).Tag.Equals("HardDisk"))
                {
                    diskID = child.GetChild(count2).GetAttrValue("ID");
                    // int.Parse throws on a missing or non-numeric Usage. ReplaceTemplate runs
                    // outside GenerateHtml's try block, so that exception reaches the caller.
                    usage = int.Parse(child.GetChild(count2).GetAttrValue("Usage"));
                    strDisk = strDisk + System.Net.WebUtility.HtmlEncode(diskID) + "&nbsp;&nbsp;";

                    // One topic is kept, from the last disk seen, and CreateNewElement also
                    // compares against it to pick the monospace font.
                    hardDiskHelpTopic = child.GetChild(count2).GetAttrValue("HelpTopic");
                    // Draws seven segments at thresholds 0, 15, 30, 45, 60, 75 and 90, each lit
                    // when usage is above it. Example: usage 50 lights four segments and leaves
                    // three off; usage 0 lights none.
                    for (index = 0; index < 100; index = index + 15)
                    {
                        if (usage > index)
                        {
                            strDisk = strDisk + "<img src=\"images/chart_on.jpg\"/>&nbsp;&nbsp;";
                        }
                        else
                        {
                            strDisk = strDisk + "<img src=\"images/chart_off.jpg\"/>&nbsp;&nbsp;";
                        }
                    }
                    strDisk = strDisk + "<br>";
                }

                // Check Network Items
                if (child.GetChild(count2).Tag.Equals("Network"))
                {
                    ip = child.GetChild(count2).GetAttrValue("IP");
                    gw = child.GetChild(count2).GetAttrValue("GW");
                    ping = child.GetChild(count2).GetAttrValue("PING");
					strNetworkHelpTopic = child.GetChild(count2).GetAttrValue("HelpTopic");
                    // Each Network node adds its own IP, gateway and ping block, so several
                    // adapters stack in one row.
                    strNetwork = strNetwork + "IP:  " + System.Net.WebUtility.HtmlEncode(ip) + "<br>Gateway:  " + System.Net.WebUtility.HtmlEncode(gw) + "<br>" + GetCultureValueByKey("PingName") + ":  " + System.Net.WebUtility.HtmlEncode(ping) + "<br>";
                }
                
                // Check Battery Items
                if (grandChild.Tag.Equals("InternalBatteryHealth"))
                {
                    // The BatteryLife attribute is compared with the localized level names, so it
                    // must use the culture file's wording. A value matching none of the four
                    // leaves strBattery as it was.
                    strBatteryLife = grandChild.GetAttrValue("BatteryLife");
                    if (strBatteryLife.Equals(GetCultureValueByKey("Excellent")))
                    {
                        // Excellent: all labels are normal and the first orb is lit green. Each
                        // lower level greys one more label (#CCCCCC), shows the disabled orb in
                        // those columns and moves the lit orb right: green, yellow, then red. The
                        // Description attribute is appended unencoded.
                        strBattery = @"<table border=""0""><tr><td align='center' width='25%'>" + GetCultureValueByKey("Excellent") +
                             "</td>" + "<td align='center' width='25%'>" + GetCultureValueByKey("Good") +
                             "</td>" + "<td align='center' width='25%'>" + GetCultureValueByKey("Poor") +
                             "</td>" + "<td align='center' width='25%'>" + GetCultureValueByKey("Critical") +
                             "</td></tr>" + @"<tr><td cellpadding=""0"" align='center'><img src=""" + orbOn1_green + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_green + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_yellow + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_red + @""" alt=""""></td></tr>" +
                             "</table>" + grandChild.GetAttrValue("Description");
                    }
                    else if (strBatteryLife.Equals(GetCultureValueByKey("Good")))
                    {
                        strBattery = @"<table border=""0""><tr><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Excellent") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Good") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Poor") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Critical") +
                             "</td></tr>" + @"<tr><td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn1_green + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_yellow + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_red + @""" alt=""""></td></tr>" +
                             "</table>" + grandChild.GetAttrValue("Description");
                    }
                    else if (strBatteryLife.Equals(GetCultureValueByKey("Poor")))
                    {
                        strBattery = @"<table border=""0""><tr><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Excellent") +
                             @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Good") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Poor") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Critical") +
                             "</td></tr>" + @"<tr><td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn1_yellow + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_red + @""" alt=""""></td></tr>" +
                             "</table>" + grandChild.GetAttrValue("Description");
                    }
                    else if (strBatteryLife.Equals(GetCultureValueByKey("Critical")))
                    {
                        strBattery = @"<table border=""0""><tr><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Excellent") +
                             @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Good") +
                             @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Poor") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Critical") +
                             "</td></tr>" + @"<tr><td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn1_red + @""" alt=""""></td></tr>" +
                             "</table>" + grandChild.GetAttrValue("Description");
                    }
                    // This topic is used only when there is no BatteryHealth node as well.
                    strBatteryHelpTopic = grandChild.GetAttrValue("HelpTopic");
                }

                // BatteryHealth builds the same four-step gauge into BATPercent, and its help
                // topic goes into strBCFBat.
                if (grandChild.Tag.Equals("BatteryHealth"))
                {
                    BATLife = grandChild.GetAttrValue("BatteryLife");
                    if (BATLife.Equals(GetCultureValueByKey("Excellent")))
                    {
                        BATPercent = @"<table border=""0""><tr><td align='center' width='25%'>" + GetCultureValueByKey("Excellent") +
                             "</td>" + "<td align='center' width='25%'>" + GetCultureValueByKey("Good") +
                             "</td>" + "<td align='center' width='25%'>" + GetCultureValueByKey("Poor") +
                             "</td>" + "<td align='center' width='25%'>" + GetCultureValueByKey("Critical") +
                             "</td></tr>" + @"<tr><td cellpadding=""0"" align='center'><img src=""" + orbOn1_green + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_green + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_yellow + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_red + @""" alt=""""></td></tr>" +
                             "</table>" + grandChild.GetAttrValue("Description");
                    }
                    else if (BATLife.Equals(GetCultureValueByKey("Good")))
                    {
                        BATPercent = @"<table border=""0""><tr><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Excellent") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Good") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Poor") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Critical") +
                             "</td></tr>" + @"<tr><td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn1_green + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_yellow + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_red + @""" alt=""""></td></tr>" +
                             "</table>" + grandChild.GetAttrValue("Description");
                    }
                    else if (BATLife.Equals(GetCultureValueByKey("Poor")))
                    {
                        BATPercent = @"<table border=""0""><tr><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Excellent") +
                             @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Good") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Poor") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Critical") +
                             "</td></tr>" + @"<tr><td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn1_yellow + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn2_red + @""" alt=""""></td></tr>" +
                             "</table>" + grandChild.GetAttrValue("Description");
                    }
                    else if (BATLife.Equals(GetCultureValueByKey("Critical")))
                    {
                        BATPercent = @"<table border=""0""><tr><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Excellent") +
                             @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Good") +
                             @"</td><td align='center' style=""color:#CCCCCC"" width='25%'>" + GetCultureValueByKey("Poor") +
                             "</td><td align='center' width='25%'>" + GetCultureValueByKey("Critical") +
                             "</td></tr>" + @"<tr><td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOff + @""" alt=""""></td>" +
                             @"<td cellpadding=""0"" align='center'><img src=""" + orbOn1_red + @""" alt=""""></td></tr>" +
                             "</table>" + grandChild.GetAttrValue("Description");
                    }
                    strBCFBat = grandChild.GetAttrValue("HelpTopic");
                }
                
                // The Link*Arg*Task command has spaces encoded as %20, and temp keeps the raw Link
                // so that the row is shown only when a link exists.
                if (grandChild.Tag.Equals("BatteryBCF"))
                {
                    strBCF = grandChild.GetAttrValue("Description");
                    strBCFLink = grandChild.GetAttrValue("Link") + "*" + grandChild.GetAttrValue("Arg") + "*" + grandChild.GetAttrValue("Task");
                    strBCFLink = strBCFLink.Replace(" ", "%20");
                    strBCFHelpTopic = grandChild.GetAttrValue("HelpTopic");
                    temp = grandChild.GetAttrValue("Link");
                }

            }

            if (performanceOn.Equals("1"))
            {
                hardDiskInfo = hardDiskInfo
                    + CreateNewElement(GetCultureValueByKey("HDDUsage"),
                            string.Empty, strDisk, string.Empty, hardDiskHelpTopic, false);

                hardDiskInfo = hardDiskInfo
                    + CreateNewElement(GetCultureValueByKey("NetworkInfo"),
                            string.Empty, strNetwork, string.Empty, strNetworkHelpTopic, false);
                // Battery rows: a BatteryHealth gauge alone uses strBCFBat. Both gauges are joined
                // with the internal one first, also under strBCFBat. The internal gauge alone uses
                // strBatteryHelpTopic, and with neither gauge no row is made.
                if (string.IsNullOrEmpty(strBattery) && !string.IsNullOrEmpty(BATPercent))
                {
                    hardDiskInfo = hardDiskInfo
                        + CreateNewElement(GetCultureValueByKey("BatteryHealth"),
                                string.Empty, BATPercent, string.Empty, strBCFBat, false);
                }
                if(!string.IsNullOrEmpty(strBattery))
                {
                    if (!string.IsNullOrEmpty(BATPercent))
                    {
                        BATPercent = strBattery + "<br /><br />" + BATPercent;
                        hardDiskInfo = hardDiskInfo
                            + CreateNewElement(GetCultureValueByKey("BatteryHealth"),
                                    string.Empty, BATPercent, string.Empty, strBCFBat, false);
                    }
                    else
                    {
                        hardDiskInfo = hardDiskInfo
                            + CreateNewElement(GetCultureValueByKey("BatteryHealth"),
                                    string.Empty, strBattery, string.Empty, strBatteryHelpTopic, false);
                    }

                }
                // The BCF row needs a non-empty Link plus either a BatteryHealth level other than
                // the NoBattery label or an internal gauge. It passes result "Battery", so it has
                // no status image and gets the change-settings link in non-export mode.
                if ((!BATLife.Equals(GetCultureValueByKey("NoBattery")) || !string.IsNullOrEmpty(strBattery)) && !string.IsNullOrEmpty(temp))
                {
                    hardDiskInfo = hardDiskInfo
                        + CreateNewElement(GetCultureValueByKey("BatteryBCF"),
                                "Battery", strBCF, strBCFLink, strBCFHelpTopic, false);
                }

            }
            else if (performanceOn.Equals("2"))
            {
                // No Performance data, so one not-available row stands in for the whole section.
                hardDiskInfo = hardDiskInfo
                    + CreateNewElement(GetCultureValueByKey("PerformanceMonitor"),
                            string.Empty, GetCultureValueByKey("PerformanceMonitornotavail"), string.Empty, "MainMenu", false);
                return;
            }
            else
            {
                // Performance monitoring is off, so result "104" adds the turn-on link in
                // non-export mode.
                hardDiskInfo = hardDiskInfo
                    + CreateNewElement(GetCultureValueByKey("PerformanceMonitor"),
                            "104", GetCultureValueByKey("PerformanceMonitordisabled"), string.Empty, "MainMenu", false);
            }
        }

        /// <summary>
        /// Builds the usage section from every Performance node. Each check child becomes its own
        /// row at once, while the busy, frequent and background program names and the crash counts
        /// are gathered first and then emitted in a fixed order. Help topics stay MainMenu when a
        /// kind of node is absent and fall back to UsagePerformance when present but empty.
        /// </summary>
        private void GetPerformance()
        {
            int count1 = 0;
            int count2 = 0;
            string strUsageStartup = string.Empty;
            string strUsageStartup2 = string.Empty;
            string strUsageStartup3 = string.Empty;
            string Task = string.Empty;

            string busyProcess = string.Empty;
            string strMostFrequentlyUsed = string.Empty;
            string strbusyBack = string.Empty;
            string strTotalCrashApp = string.Empty;
            string strTotalCrashWin = string.Empty;
            string appHelpTopic = "MainMenu";
            string winHelpTopic = "MainMenu";
            string intHelpTopic = "MainMenu";
            string freqHelpTopic = "MainMenu";
            string intbackHelpTopic = "MainMenu";
            string perHelpTopic = "MainMenu";
            
            float app = 0f;
            float win = 0f;

            XMLWrapper child = new XMLWrapper();
            XMLWrapper grandChild = new XMLWrapper();

            for (count1 = 0; count1 < reportXML.NumChildren; count1++)
            {
                child = reportXML.GetChild(count1);
                if (child.Tag.Equals("Performance"))
                {
                    for (count2 = 0; count2 < child.NumChildren; count2++)
                    {
                        grandChild = child.GetChild(count2);
                        if (grandChild.Tag.Equals("check"))
                        {
                            strUsageStartup = grandChild.GetAttrValue("Result1");
                            strUsageStartup2 = grandChild.GetAttrValue("Result2");
                            strUsageStartup3 = grandChild.GetAttrValue("Result3");
                            Task = grandChild.GetAttrValue("Task");

                            perHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            if(string.IsNullOrEmpty(perHelpTopic))
                            {
                                perHelpTopic = "UsagePerformance";
                            }
                            // The Task title is HTML-encoded here, because CreateNewElement puts
                            // the title in as given.
                            performance = performance
                                + CreateNewElement(System.Net.WebUtility.HtmlEncode(Task), string.Empty, GetCultureValueByKey("LastMonthUsage") + " = " +
                                        System.Net.WebUtility.HtmlEncode(strUsageStartup) + "<br>" +
                                        GetCultureValueByKey("ThisMonthUsage") + " = " + System.Net.WebUtility.HtmlEncode(strUsageStartup2)
                                        , string.Empty, perHelpTopic, false);
                        }
                        if (grandChild.Tag.Equals("busyproc"))
                        {
                            busyProcess = busyProcess + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("Name")) + "<br>";

                            intHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(intHelpTopic))
                            {
                                intHelpTopic = "UsagePerformance";
                            }
                        }
                        if (grandChild.Tag.Equals("mostInv"))
                        {
                            strMostFrequentlyUsed = strMostFrequentlyUsed + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("Name")) + "<br>";
                            freqHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(freqHelpTopic))
                            {
                                freqHelpTopic = "UsagePerformance";
                            }
                        }
                        if (grandChild.Tag.Equals("mostBusyBack"))
                        {
                            strbusyBack = strbusyBack + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("Name")) + "<br>";
                            intbackHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(intbackHelpTopic))
                            {
                                intbackHelpTopic = "UsagePerformance";
                            }
                        }
                        if (grandChild.Tag.Equals("TotalCrashApp"))
                        {
                            strTotalCrashApp = strTotalCrashApp +
                                GetCultureValueByKey("Totalapplicationfailureslastmonth") + " = " + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("crashNow")) + "<br>" +
                                GetCultureValueByKey("Totalapplicationfailurestwomonthsago") + " = " + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("crashBefore"));
                            // crashNow values are summed across nodes with float.Parse, which uses
                            // the current culture's number format and throws on non-numeric text.
                            // Example: two nodes with "1" each give 2, which reaches the link
                            // threshold.
                            app = app + float.Parse(grandChild.GetAttrValue("crashNow"));

                            appHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(appHelpTopic))
                            {
                                appHelpTopic = "UsagePerformance";
                            }
                        }
                        if (grandChild.Tag.Equals("TotalWindowCrash"))
                        {
                            strTotalCrashWin = strTotalCrashWin + GetCultureValueByKey("TotalWindowsfailureslastmonth") + " = " + System.Net.WebUtility.HtmlEncode(grandChild.GetAttrValue("crashNow")) + "<br>";
                            win = win + float.Parse(grandChild.GetAttrValue("crashNow"));

                            winHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            if (string.IsNullOrEmpty(winHelpTopic))
                            {
                                winHelpTopic = "UsagePerformance";
                            }
                        }
                    }
                }
            }

            performance = performance + CreateNewElement(GetCultureValueByKey("MostFrequentlyUsedApplications"), string.Empty, strMostFrequentlyUsed, string.Empty, freqHelpTopic, false);
            performance = performance + CreateNewElement(GetCultureValueByKey("MostCPUIntensivePrograms"), string.Empty, busyProcess, string.Empty, intHelpTopic, false);
            // The background-programs row appears only for the VOA region.
            if (currentregion.Equals("VOA"))
            {
                performance = performance + CreateNewElement(GetCultureValueByKey("MostIntensiveBackgroundPrograms"), string.Empty, strbusyBack, string.Empty, intbackHelpTopic, false);
            }
            // Below two application failures the row is plain text. At two or more, the non-export
            // page adds a link that runs the windowsCrash command.
            if (app < 2)
            {
                performance = performance
                    + CreateNewElement(GetCultureValueByKey("AppFail"),
                            string.Empty, strTotalCrashApp, string.Empty, appHelpTopic, false);
            }
            else
            {
				if(!bExportFlg)
				{
                	performance = performance
                    	+ CreateNewElement(GetCultureValueByKey("AppFail"),
                            string.Empty, strTotalCrashApp + "<br>" +  @"<a href=""javascript:LaunchApp('" + windowsCrash + @"')"">" + GetCultureValueByKey("MicrosoftProblemandSolutions") + @"</a>", string.Empty, appHelpTopic, false);
				}
				else
				{
                	performance = performance
                    	+ CreateNewElement(GetCultureValueByKey("AppFail"),
                            string.Empty, strTotalCrashApp, string.Empty, appHelpTopic, false);
				}
            }
            // The Windows-failure link is added at two or more failures in both modes; in export
            // mode windowsCrash is empty.
            if (win < 2)
            {
                performance = performance
                        + CreateNewElement(GetCultureValueByKey("WinFail"),
                                string.Empty, strTotalCrashWin, string.Empty, winHelpTopic, false);
            }
            else
            {
                performance = performance
                        + CreateNewElement(GetCultureValueByKey("WinFail"),
                                string.Empty, strTotalCrashWin + @"<a href=""javascript:LaunchApp('" + windowsCrash + @"')"">" + GetCultureValueByKey("MicrosoftProblemandSolutions") + @"</a>", string.Empty, winHelpTopic, false);
            }
        }

        /// <summary>
        /// Returns one row per check child of the VC node whose Task matches a name in the array,
        /// in XML order rather than array order. A check matching two array entries yields two
        /// rows. A clicked item is shown as "0" with the itemReviewed text, so it appears green
        /// with only a help link.
        /// </summary>
        private string ShowReport(string[] task, bool suppressRed)
        {
            int i;
            string strPackage = string.Empty;
            string strTask = string.Empty;
            string strResult = string.Empty;
            string strDescription = string.Empty;
            string strClicked = string.Empty;
            string strLink = string.Empty;
            string strHelpTopic = string.Empty;
            XMLWrapper child = reportXML.GetNthChildWithTag("VC", 0);
            XMLWrapper grandChild = new XMLWrapper();
            strPackage = "";

            for (i = 0; i < child.NumChildren; i++)
            {
                grandChild = child.GetChild(i);
                if (grandChild.Tag.Equals("check"))
                {
                    for (int j = 0; j < task.Length; j++)
                    {

                        if (grandChild.GetAttrValue("Task").Equals(task[j]))
                        {
                            strTask = grandChild.GetAttrValue("Task");
                            strResult = grandChild.GetAttrValue("Result");
                            strDescription = grandChild.GetAttrValue("Description");
                            strClicked = grandChild.GetAttrValue("Clicked");
                            // The command is Link*Arg*Task with spaces as %20, the form LaunchApp
                            // receives through the fix link.
                            strLink = grandChild.GetAttrValue("Link") + "*" + grandChild.GetAttrValue("Arg") + "*" + strTask;
                            strLink = strLink.Replace(" ", "%20");
                            strHelpTopic = grandChild.GetAttrValue("HelpTopic");
                            if (!strClicked.Equals("0"))
                            {
                                strResult = "0";
                                strDescription = GetCultureValueByKey("itemReviewed");
                            }
                            strPackage = strPackage
                                + CreateNewElement(strTask,
                                strResult,
                                strDescription,
                                strLink,
                                strHelpTopic, suppressRed);
                        }
                    }
                }
            }
            return strPackage;
        }

		/// <summary>
		/// Emits one row listing every child of every VHD node: its Task, then a green image and
		/// the legendimmediateattention text when OverallResult is "Pass", otherwise a yellow image
		/// and the NeedAttention text. It returns an empty string when there are no such children.
		/// </summary>
		private string GetVHDInfo()
		{
			int count1 = 0;
			int count2 = 0;
			int hasPerformance = 0;
			
            // This local shadows the field of the same name, so the field filled by
            // GetHardDiskInfo is left untouched.
            string hardDiskInfo = string.Empty;
            string infor = string.Empty;
			string color = string.Empty;
			string hardwareLevel = String.Empty;

            XMLWrapper child = new XMLWrapper();
            XMLWrapper grandChild = new XMLWrapper(); 
			
            for (count1 = 0; count1 < reportXML.NumChildren; count1++)
            {
                child = reportXML.GetChild(count1);
				if(child.Tag.Equals("VHD"))
				{
					for (count2 = 0; count2 < child.NumChildren; count2++)
					{
						hasPerformance = hasPerformance + 1;
                        	grandChild = child.GetChild(count2);
							if(grandChild.GetAttrValue("OverallResult").Equals("Pass"))
							{
								{
									color = "images\\green.png";
									hardwareLevel = GetCultureValueByKey("legendimmediateattention");
								}
							}
							else
							{
								color = "images\\yellow.png";
									hardwareLevel = GetCultureValueByKey("NeedAttention");
							}
                            infor = infor + grandChild.GetAttrValue("Task") + "<br>";
							infor = infor + @"<img src=""" + color + @""">&nbsp;"+hardwareLevel+@"<br>";						
					}
				}
            }

            if (hasPerformance > 0)
            {
                // Result "VHD" gives a full-width row with no status image and no links.
                hardDiskInfo = hardDiskInfo
                    + CreateNewElement(GetCultureValueByKey("PELVOVANHardwareDiagnostics"),
                            "VHD", infor, string.Empty, string.Empty, false);
            }
			
			
			return hardDiskInfo;
		}

        /// <summary>
        /// A throwaway Panel supplies a window handle so that a device context can be queried for
        /// vertical DPI. The DC is released before the Graphics and Panel are disposed. Typical
        /// values are 96 at 100% scaling and 144 at 150%.
        /// </summary>
        private int GetDPI()
        {
            Panel p = new Panel();
            Graphics gr = Graphics.FromHwnd(p.Handle);
            IntPtr hdc = gr.GetHdc();
            int logicalScreenHeight = GetDeviceCaps(hdc, LOGPIXELSY);
            gr.ReleaseHdc(hdc);
            gr.Dispose();
            p.Dispose();
            return logicalScreenHeight;
        }

        /// <summary>
        /// Shrinks the font sizes in proportion as DPI rises, cutting off the fraction with an int
        /// cast. At 96 DPI the sizes stay 9, 10 and 12pt; at 120 DPI (scale 0.8) they become 7, 8
        /// and 9pt; at 144 DPI they become 6, 6 and 8pt.
        /// </summary>
        private void SetFontSize()
        {
            int logicalScreenHeight = GetDPI();
            double scale = 96d / logicalScreenHeight;
            fontsize = ((int)(9d * scale)).ToString() + "pt";
            fontsize2 = ((int)(10d * scale)).ToString() + "pt";
            fontsize3 = ((int)(12d * scale)).ToString() + "pt";
        }

        /// <summary>
        /// The template is added to htmlText. A missing or unreadable file is swallowed and leaves
        /// htmlText as it was, which on a first call means the page written is empty.
        /// </summary>
        private void LoadReportTemp()
        {
            try
            {
                using (StreamReader sr = new StreamReader(reportTempPath))
                {
                    htmlText.Append(sr.ReadToEnd());
                    sr.Close();
                }
            }
            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Fills every template token. Each section builder runs just before its own substitution,
        /// which also fixes the row numbering: startup, shutdown, disk, usage, then security,
        /// settings, updates and maintenance with VHD. Each Replace runs over the whole buffer, so
        /// text inserted earlier that contains a later $name$ token is replaced too.
        /// </summary>
        private void ReplaceTemplate()
        {
            string esupportString = string.Empty;
            string tempString = string.Empty;
            string spaceReplace = string.Empty;

            // OptionalFontFamily overrides the default family only when it is present and
            // non-empty.
            if (strLocal.ContainsKey("OptionalFontFamily") && !string.IsNullOrEmpty(GetCultureValueByKey("OptionalFontFamily")))
            {
                fontFamily = GetCultureValueByKey("OptionalFontFamily");
            }

            htmlText.Replace(@"$fontFamily$", fontFamily);

            // The report link is built from the process's working directory, not reportFolder,
            // with forward slashes. Example: "C:\App" and "r.xml" give "C:/App/report/r.xml".
            spaceReplace = Environment.CurrentDirectory;
            spaceReplace = spaceReplace.Replace("\\", @"/");
            htmlText.Replace(@"$reportFileName$", spaceReplace + @"/report/" + reportFileName);
            htmlText.Replace(@"$currentregion$", currentregion);
            // Each call swaps one token for its localized string; a missing key leaves the token's
            // place empty.
            GetAndReplaceCulture(@"$MiteVelTitle$", "MiteVelTitle");
            GetAndReplaceCulture(@"$ReportDate$", "ReportDate");
            GetAndReplaceCulture(@"$PerformanceTitle$", "PerformanceTitle");
            GetAndReplaceCulture(@"$CheckUpTitle$", "CheckUpTitle");
            GetAndReplaceCulture(@"$Startup$", "Startup");
            GetAndReplaceCulture(@"$Usage$", "Usage");
            GetAndReplaceCulture(@"$Security$", "Security");
            GetAndReplaceCulture(@"$Settings$", "Settings");
            GetAndReplaceCulture(@"$Updates$", "Updates");
            GetAndReplaceCulture(@"$Maintenance$", "Maintenance");
            GetAndReplaceCulture(@"$MiteVelReport$", "MiteVelReport");
            GetAndReplaceCulture(@"$immediateattention$", "immediateattention");
            GetAndReplaceCulture(@"$haveaproblem$", "haveaproblem");
            GetAndReplaceCulture(@"$Noattention$", "Noattention");
            GetAndReplaceCulture(@"$AdvanceBtn$", "AdvanceBtn");
            GetAndReplaceCulture(@"$BackBtn$", "BackBtn");
            GetAndReplaceCulture(@"$GoMaintenance$", "GoMaintenance");
            GetAndReplaceCulture(@"$HTMLEsupport$", "HTMLEsupport");
            GetAndReplaceCulture(@"$itemReviewed$", "itemReviewed");
            GetAndReplaceCulture(@"$Firewall$", "Firewall");
            GetAndReplaceCulture(@"$Antispyware$", "Antispyware");
            GetAndReplaceCulture(@"$Antivirus$", "Antivirus");
            GetAndReplaceCulture(@"$Internetsecuritysettings$", "Internetsecuritysettings");
            GetAndReplaceCulture(@"$UserAccountControlsettings$", "UserAccountControlsettings");
            GetAndReplaceCulture(@"$InternetConnectivity$", "InternetConnectivity");
            GetAndReplaceCulture(@"$WindowsAutomaticUpdatesettings$", "WindowsAutomaticUpdatesettings");
            GetAndReplaceCulture(@"$DeviceManager$", "DeviceManager");
            GetAndReplaceCulture(@"$PELVOVANUpdate$", "PELVOVANUpdate");
            GetAndReplaceCulture(@"$WindowsUpdate$", "WindowsUpdate");
            GetAndReplaceCulture(@"$SelfHeal$", "SelfHeal");
            GetAndReplaceCulture(@"$MyMemoryCenter$", "MyMemoryCenter");
            GetAndReplaceCulture(@"$BackupFiles$", "BackupFiles");
            GetAndReplaceCulture(@"$Windowsrestorepoint$", "Windowsrestorepoint");
            GetAndReplaceCulture(@"$DiskDefrag$", "DiskDefrag");
            GetAndReplaceCulture(@"$DiskCleaner$", "DiskCleaner");
            GetAndReplaceCulture(@"$RegistryDefrag$", "RegistryDefrag");
            GetAndReplaceCulture(@"$RegistryCleaner$", "RegistryCleaner");
            GetAndReplaceCulture(@"$CreateRDVD$", "CreateRDVD");
            GetAndReplaceCulture(@"$legendimmediateattention$", "legendimmediateattention");
            GetAndReplaceCulture(@"$legendhaveaproblem$", "legendhaveaproblem");
            // Only the non-export page starts its refresh() script on load.
            if (!bExportFlg)
            {
                htmlText.Replace(@"$startFunction$", "refresh();");
            }
            else
            {
                htmlText.Replace(@"$startFunction$", "");
            }
            // Outside VOA tempString stays empty, so the token is removed and no red legend cell
            // shows.
            if (currentregion.Equals("VOA"))
            {
                tempString = "<td class=\"infoparagraphsmall2\" style=\"vertical-align:middle; text-align:right;\"width=\"5%\"><img style=\"vertical-align:middle;\" src=\"images/red.png\" alt=\"\" /> = " + GetCultureValueByKey("legendNoattention") + "</td>";
            }
            htmlText.Replace(@"$legendNoattention$", tempString);

            // The model comes from the first child of the VC node and the date from its Date
            // attribute, both HTML-encoded.
            XMLWrapper child = reportXML.GetChildWithTag("VC");

            htmlText.Replace(@"$modelValue$", System.Net.WebUtility.HtmlEncode(child.GetChild(0).GetAttrValue("Name")));
            htmlText.Replace(@"$dateValue$", System.Net.WebUtility.HtmlEncode(child.GetAttrValue("Date")));

            GetStartupInfo();
            htmlText.Replace(@"$startupInfor$", startupInfor);
            GetStartupAdvanceInfo();
            htmlText.Replace(@"$startupAdvanceInfo$", startupAdvanceInfor);
            GetHardDiskInfo();
            htmlText.Replace(@"$hardDiskInfo$", hardDiskInfo);
            GetPerformance();
            htmlText.Replace(@"$performance$", performance);

            // Security and settings may show red; updates and maintenance pass true and cap at
            // yellow.
            securityInfor = ShowReport(security, false);
            htmlText.Replace(@"$securityInfor$", securityInfor);
            settingsInfo = ShowReport(settings, false);
            htmlText.Replace(@"$settingsInfo$", settingsInfo);
            updatesInfo = ShowReport(updates, true);
            htmlText.Replace(@"$updatesInfo$", updatesInfo);
            maintenanceInfo = ShowReport(maintenance, true);
            // VHD rows are placed after the maintenance checks under the same token.
            maintenanceInfo = maintenanceInfo + GetVHDInfo();			
            htmlText.Replace(@"$maintenanceInfo$", maintenanceInfo);

            // Called only to set the four group-color fields; its count is not used.
            ShowColor();
            htmlText.Replace(@"$securitycolor$", securitycolor);
            htmlText.Replace(@"$settingscolor$", settingscolor);
            htmlText.Replace(@"$updatescolor$", updatescolor);
            htmlText.Replace(@"$maintenancecolor$", maintenancecolor);

            SetFontSize();
            htmlText.Replace(@"$fontsize$", fontsize);
            htmlText.Replace(@"$fontsize2$", fontsize2);
            htmlText.Replace(@"$fontsize3$", fontsize3);
			
			
            // The e-support buttons appear only on the non-export page in the VOA region.
            // Otherwise esupportString stays empty and both tokens are removed.
            if(!bExportFlg && currentregion.Equals("VOA"))
            {
                esupportString = @"<div id=""esupportdiv"" z-index:1000>" +
                                        @"<a href=""javascript:eSupportLink();"">" +
                                            @"<img onmouseout=""javascript:this.src='images/esupport.png'""onmouseover=""javascript:this.src='images/esupport_over.png'""src=""images/esupport.png""/>" +
                                        @"</a>" +
                                   @"</div>";
            }
            htmlText.Replace(@"$esupport$", esupportString);
			
            if(!bExportFlg && currentregion.Equals("VOA"))
            {
                esupportString = @"<div id=""esupportdiv2"" z-index:1000>" +
                                        @"<a href=""javascript:eSupportLink();"">" +
                                            @"<img onmouseout=""javascript:this.src='images/esupport.png'""onmouseover=""javascript:this.src='images/esupport_over.png'""src=""images/esupport.png""/>" +
                                        @"</a>" +
                                   @"</div>";
            }
            htmlText.Replace(@"$esupport2$", esupportString);
        }

        /// <summary>
        /// A missing key replaces the token with an empty string.
        /// </summary>
        private void GetAndReplaceCulture(string code, string key)
        {
            string val = GetCultureValueByKey(key);
            htmlText.Replace(code, val);
        }

        /// <summary>
        /// Copies every top-level file of the source images folder into imagesPath, overwriting
        /// same-named files; subfolders are not copied. In non-export mode an existing images
        /// folder is first deleted and recreated, so no stale files remain.
        /// </summary>
        private void CopyImageFiles()
        {
            DirectoryInfo dir = new DirectoryInfo(sourceImagesPath);
            FileInfo[] fInfo = dir.GetFiles();

            // An export folder's own images folder is the user's: its files stay, and ours are
            // written over same-named ones.
            if (Directory.Exists(this.imagesPath) && !bExportFlg)
            {
                Directory.Delete(this.imagesPath, true);
                Directory.CreateDirectory(this.imagesPath);
            }
            else
            {
                Directory.CreateDirectory(this.imagesPath);
            }
            
            foreach (FileInfo fileinfo in fInfo)
            {
                File.Copy(sourceImagesPath + @"\" + fileinfo.Name, this.imagesPath + @"\" + fileinfo.Name, true);
            }
        }

        /// <summary>
        /// Adds each image's size plus 2 bytes to requirementSize, which comes in holding the HTML
        /// size, and compares the total with the bytes free on the output drive. Only export mode
        /// can fail; otherwise true is returned. Example: 20000 plus images of 1000 and 3000 gives
        /// 24004.
        /// </summary>
        public bool CheckRemainingSpace(ref ulong requirementSize)
        {
            bool bRet = true;
            ulong available = 0;
            ulong total = 0;
            ulong freeSpace = 0;

            // The drive root comes from the text before the first colon: "D:\out\r.html" gives
            // "D:\".
            string path = generationHTMLPath.Split(':')[0] + @":\";

            DirectoryInfo dir = new DirectoryInfo(sourceImagesPath);
            FileInfo[] fInfo = dir.GetFiles();

            GetDiskFreeSpaceEx(path, out available, out total, out freeSpace);
            foreach (FileInfo fileinfo in fInfo)
            {
                requirementSize = requirementSize + (ulong)(fileinfo.Length + 2);
            }

            if (bExportFlg && available < requirementSize)
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Returns false when the XML did not load or when copying or writing fails. It fills the
        /// template, checks space, copies images and writes the page. On too little space it shows
        /// a message and returns true without copying or writing.
        /// </summary>
        public bool GenerateHtml(bool bGenerate)
        {
            if (!bSourceFileLoaded)
                return false;
            ulong reqSize = 0;
            int required = 0;
            string errMsg = string.Empty;

            VCCommonFunc commonFunc = new VCCommonFunc();
            LoadReportTemp();
            ReplaceTemplate();
            // This counts characters, not encoded bytes, so non-ASCII text takes more room on disk
            // than counted.
            reqSize = (ulong)htmlText.Length;
            if (!CheckRemainingSpace(ref reqSize))
            {
                // Whole kilobytes plus 3: a total of 24004 bytes gives 23 + 3 = 26KB in the
                // message.
                required = Convert.ToInt32(reqSize / 1024) + 3;
                errMsg = string.Format(commonFunc.ReadResourceValue("PELVOVANResource", "InSufficientSpace"), required.ToString() + "KB");
                System.Windows.Forms.MessageBox.Show(errMsg);
                return true;
            }
            
            try
            {
                // Images are copied before the page is written. A failure in either step returns
                // false and skips the Clear below.
                CopyImageFiles();
                StreamWriter sWrite = new StreamWriter(generationHTMLPath);
                using (sWrite)
                {
                    sWrite.WriteLine(htmlText);
                    sWrite.Flush();
                    sWrite.Close();
                }
                // The results XML is released after a successful write, so this instance can't
                // rebuild the report afterwards.
                reportXML.Clear();

            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        #endregion

    }
}
