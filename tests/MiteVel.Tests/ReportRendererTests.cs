/*
 * Renders a sample check report into an HTML export and checks what the export contains. Each case
 * writes a report XML under a unique name into the report folder. HTMLReport then reads it by that
 * name and writes the HTML, plus an images folder, into a fresh temp folder. The Report template
 * takes the BACKUP check's Clicked value as {0} and an optional block after the VC element as {1},
 * so the tests vary only those two parts.
 */
using System;
using System.IO;
using VCUtility;
using Xunit;

namespace MiteVel.Tests
{
    public class ReportRendererTests
    {
        /// <summary>
        /// The tests below expect this mix of check results to give three green items, with the
        /// Maintenance category yellow.
        /// </summary>
        private const string Report =
            "<rootNode><VC Date='Monday, December 14, 2026 10:00:00'>"
            + "<ModelName Name='VPC-R1' /><SerialNumber SNumber='S1' />"
            + "<BatteryHealth HelpTopic='BatteryHealth' Task='Battery health' Description='Battery is good' BatteryLife='Good' />"
            + "<check HelpTopic='WINDOWS_UPDATE' Task='Windows Update' Description='ok' Result='0' Link='' Arg='' Clicked='0' />"
            + "<check HelpTopic='RESTORE_POINT' Task='System Restore' Description='System Restore is turned off.' Result='102' Link='rstrui.exe' Arg='' Clicked='0' />"
            + "<check HelpTopic='BACKUP' Task='Backup' Description='No backup' Result='101' Link='sdclt.exe' Arg='' Clicked='{0}' />"
            + "</VC>{1}</rootNode>";

        /// <summary>
        /// Returns the exported HTML text and, through greens, what ShowColor returns for the same
        /// renderer. A GUID in both the report name and the export folder keeps cases from reading
        /// each other's files.
        /// </summary>
        private static string Render(string clicked, string performance, out int greens)
        {
            string name = "render" + Guid.NewGuid().ToString("N") + ".xml";
            // ReportFolderPath is joined by plain concatenation, so it has to end with a
            // separator.
            File.WriteAllText(VCPathManager.ReportFolderPath + name, string.Format(Report, clicked, performance));
            string folder = Path.Combine(Path.GetTempPath(), "export" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string html = Path.Combine(folder, "report.html");
            // The export path is a Windows path, as the export dialog gives it.
            HTMLReport renderer = new HTMLReport(html.Replace('/', '\\'), name, "");
            greens = renderer.ShowColor();
            Assert.True(renderer.GenerateHtml(true));
            // The export must also place its images beside the HTML, green.png among them.
            Assert.True(File.Exists(Path.Combine(folder, "images", "green.png")));
            return File.ReadAllText(html);
        }

        [Fact]
        public void ExportKeepsTheUsersFilesAndReportsAFailedWrite()
        {
            string name = "render" + Guid.NewGuid().ToString("N") + ".xml";
            File.WriteAllText(VCPathManager.ReportFolderPath + name, string.Format(Report, "0", ""));
            string folder = Path.Combine(Path.GetTempPath(), "export" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "images"));
            File.WriteAllText(Path.Combine(folder, "images", "holiday.jpg"), "mine");
            // The export goes into a folder whose images subfolder already holds a user's file.
            // That file must keep its content, and the report's own images must still be added.
            Assert.True(new HTMLReport(Path.Combine(folder, "report.html").Replace('/', '\\'), name, "").GenerateHtml(true));
            Assert.Equal("mine", File.ReadAllText(Path.Combine(folder, "images", "holiday.jpg")));
            Assert.True(File.Exists(Path.Combine(folder, "images", "green.png")));

            // A folder already has the report's name.
            Directory.CreateDirectory(Path.Combine(folder, "taken.html"));
            // GenerateHtml returns false, without throwing, when the target path can't be written
            // as a file.
            Assert.False(new HTMLReport(Path.Combine(folder, "taken.html").Replace('/', '\\'), name, "").GenerateHtml(true));
        }

        [Fact]
        public void ReportRendersItsChecksAndCategories()
        {
            int greens;
            string html = Render("0", "", out greens);
            // ShowColor gives three green items for this report when nothing has been reviewed.
            Assert.Equal(3, greens);
            Assert.Contains("VPC-R1", html);
            Assert.Contains("class=\"green\">Security", html);
            Assert.Contains("class=\"green\">Updates", html);
            Assert.Contains("class=\"yellow\">Maintenance", html);
            Assert.Contains("System Restore is turned off.", html);
            // Any '$' left outside a '$(' sequence would be template text that was never filled,
            // so none may remain.
            Assert.DoesNotContain("$", html.Replace("$(", ""));
        }

        [Fact]
        public void ReviewedChecksAndPerformanceChangeTheReport()
        {
            int greens;
            // Marking the BACKUP check clicked adds the reviewed note. A Performance block with a
            // BootTime element adds its time text to the report.
            string html = Render("1", "<Performance><BootTime HelpTopic='WindowsStartupTime' time='1 minutes 2 seconds' first='0 minutes 40 seconds' result='1' /></Performance>", out greens);
            Assert.Contains("This item was reviewed.", html);
            Assert.Contains("1 minutes 2 seconds", html);
        }
    }
}
