/*
 * Runs the RunAuslogics.exe cleaner as a separate process against a throwaway folder and registry
 * key, and reads the XML it leaves in its working folder. The constructor builds the files and
 * values, then names them in the MITEVEL_CLEAN_ROOT and MITEVEL_CLEAN_KEY environment variables
 * before any run. Each run takes a mode and a quoted parameter and answers through
 * AuslogicResult.xml. The first test goes through scan, clean, list, restore and delete in that
 * order, since each step depends on the state the previous one left.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Microsoft.Win32;
using Xunit;

namespace MiteVel.Tests
{
    public class RunAuslogicsTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own folder, work folder
        /// and key.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "clean" + Guid.NewGuid().ToString("N"));
        private readonly string _work = Path.Combine(Path.GetTempPath(), "run" + Guid.NewGuid().ToString("N"));
        private readonly string _key = @"Software\MiteVelCleanTest" + Guid.NewGuid().ToString("N");

        public RunAuslogicsTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "Disk", "sub"));
            Directory.CreateDirectory(_work);
            // After cleaning, only keep.txt remains and movie.avi.frag is left as movie.avi;
            // a.tmp, b.log and sub/c.tmp are removed.
            foreach (string file in new[] { "a.tmp", "b.log", "sub/c.tmp", "keep.txt", "movie.avi.frag" })
            {
                File.WriteAllText(Path.Combine(_root, "Disk", file), file);
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(_key))
            {
                // Gone points at a path that doesn't exist and is removed by the clean. Here
                // points at an existing file and is kept.
                key.SetValue("Gone", "/no/such/file.dll");
                key.SetValue("Here", "/bin/sh");
                key.CreateSubKey("Empty").Close();
            }
            Environment.SetEnvironmentVariable("MITEVEL_CLEAN_ROOT", _root);
            Environment.SetEnvironmentVariable("MITEVEL_CLEAN_KEY", _key);
        }

        /// <summary>
        /// Runs RunAuslogics.exe in the work folder and returns its result, null when it wrote none.
        /// </summary>
        private XmlDocument Run(string mode, string param, Action whileRunning = null)
        {
            string resultPath = Path.Combine(_work, "AuslogicResult.xml");
            // Deleting the old result first lets a run that writes none return null instead of
            // returning the previous run's file.
            File.Delete(resultPath);
            Process p = Programs.Start("RunAuslogics.exe", mode + " \"" + param + "\"", _work);
            // The callback runs while the process is still going, before the wait, so it can act
            // on a run in progress.
            whileRunning?.Invoke();
            Assert.True(p.WaitForExit(60000));
            Assert.Equal(0, p.ExitCode);
            if (!File.Exists(resultPath))
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            doc.Load(resultPath);
            return doc;
        }

        private string Value(string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_key))
            {
                return key.GetValue(name) as string;
            }
        }

        [Fact]
        public void ScanCleanAndRestoreWorkOnTheGivenFolder()
        {
            // A mask that selects nothing ends with nothing scanned.
            Assert.Equal("0", Run("0", "0").SelectSingleNode("//getresultnum").InnerText);
            // Mask 15 gives the disk and registry results checked below; a scan on its own deletes
            // nothing.
            XmlDocument scan = Run("0", "15");
            Assert.Contains("Disk cleaner: 3 problems found", scan.SelectSingleNode("//getresult").InnerText);
            Assert.Contains("Registry cleaner: 1 problems found", scan.SelectSingleNode("//getresult").InnerText);
            Assert.Equal("1", scan.SelectSingleNode("//getresultnum").InnerText);
            Assert.Equal("Disk defragment", scan.SelectSingleNode("//getlistname").InnerText);
            Assert.True(File.Exists(Path.Combine(_root, "Disk", "a.tmp")));

            XmlDocument clean = Run("1", "15");
            Assert.Contains("Disk cleaner was completed", clean.SelectSingleNode("//cleanresult").InnerText);
            Assert.Equal(new[] { "keep.txt", "movie.avi" }, Array.ConvertAll(Directory.GetFiles(Path.Combine(_root, "Disk"), "*", SearchOption.AllDirectories), Path.GetFileName));
            Assert.Null(Value("Gone"));
            Assert.Equal("/bin/sh", Value("Here"));

            // Mode 2 with an empty parameter lists restore points. The clean left one, with six
            // changes recorded.
            XmlDocument list = Run("2", "");
            Assert.Equal(1, list.SelectNodes("//list").Count);
            Assert.Equal("Automatic", list.SelectSingleNode("//list/desc").InnerText);
            Assert.Equal("6", list.SelectSingleNode("//list/changes").InnerText);

            // Mode 2 with index 0 restores that point, bringing back the deleted files, the .frag
            // name and the removed registry value. Mode 3 with index 0 then deletes the point, and
            // a second delete finds nothing and reports 0.
            Assert.Equal("1", Run("2", "0").SelectSingleNode("//getresult").InnerText);
            Assert.True(File.Exists(Path.Combine(_root, "Disk", "sub", "c.tmp")));
            Assert.True(File.Exists(Path.Combine(_root, "Disk", "movie.avi.frag")));
            Assert.Equal("/no/such/file.dll", Value("Gone"));
            Assert.Equal("1", Run("3", "0").SelectSingleNode("//getresult").InnerText);
            Assert.Equal(0, Run("2", "").SelectNodes("//list").Count);
            Assert.Equal("0", Run("3", "0").SelectSingleNode("//getresult").InnerText);
        }

        [Fact]
        public void CancelFileStopsTheScanBeforeCleaning()
        {
            // Two hundred extra .tmp files make the clean long enough for the cancel file, written
            // 1.5 seconds in, to arrive before it finishes.
            for (int i = 0; i < 200; i++)
            {
                File.WriteAllText(Path.Combine(_root, "Disk", "junk" + i + ".tmp"), "x");
            }
            XmlDocument result = Run("1", "2", () =>
            {
                System.Threading.Thread.Sleep(1500);
                File.WriteAllText(Path.Combine(_work, "cancelAuslogics.dat"), "");
            });
            Assert.Null(result);
            // The 200 added files plus a.tmp and sub/c.tmp give 202, so no .tmp file was deleted.
            // The program also removes the cancel file it saw.
            Assert.Equal(202, Directory.GetFiles(Path.Combine(_root, "Disk"), "*.tmp", SearchOption.AllDirectories).Length);
            Assert.False(File.Exists(Path.Combine(_work, "cancelAuslogics.dat")));
        }
    }
}
