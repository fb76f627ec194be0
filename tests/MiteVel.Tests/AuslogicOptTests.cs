/*
 * Runs the clean-up engine against a temporary folder named by MITEVEL_CLEAN_ROOT and a fresh
 * registry key named by MITEVEL_CLEAN_KEY. The steps are scan, clean, list the rescue points and
 * restore one, then stop a long clean from a second instance. Each call starts work that goes on
 * by itself, so Wait follows every step.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace MiteVel.Tests
{
    public class AuslogicOptTests
    {
        /// <summary>
        /// Polls every 200 ms until scanning reports done or 60 seconds pass, then requires the
        /// clean flag too, so a run still going at the deadline fails the test.
        /// </summary>
        private static void Wait(AuslogicOpt.AuslogicOpt z)
        {
            DateTime end = DateTime.Now.AddSeconds(60);
            while (!z.IsDoneScanning() && DateTime.Now < end)
            {
                Thread.Sleep(200);
            }
            Assert.True(z.IsDoneCleaning());
        }

        [Fact]
        public void EngineDriverRunsTheCleanUpRunner()
        {
            string root = Path.Combine(Path.GetTempPath(), "clean" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Disk"));
            foreach (string file in new[] { "a.tmp", "b.tmp", "c.log", "keep.txt" })
            {
                File.WriteAllText(Path.Combine(root, "Disk", file), file);
            }
            Environment.SetEnvironmentVariable("MITEVEL_CLEAN_ROOT", root);
            Environment.SetEnvironmentVariable("MITEVEL_CLEAN_KEY", @"Software\MiteVelCleanTest" + Guid.NewGuid().ToString("N"));

            AuslogicOpt.AuslogicOpt z = new AuslogicOpt.AuslogicOpt(VCUtility.VCCommonFunc.Instance.LanguagePath);
            z.RunScan(2);
            Wait(z);
            // Three of the four files match: a.tmp, b.tmp and c.log, while keep.txt is left alone.
            Assert.Equal("Disk cleaner: 3 problems found\r\n", z.GetResult());
            Assert.Equal(3, z.GetResultNumber());
            Assert.Equal(100, z.GetScanPercent());

            z.RunClean(2);
            Wait(z);
            Assert.Contains("Disk cleaner was completed", z.GetCleanResult());
            Assert.Equal(new[] { "keep.txt" }, Array.ConvertAll(Directory.GetFiles(Path.Combine(root, "Disk")), Path.GetFileName));
            Assert.True(AuslogicOpt.AuslogicOpt.IsListChanged);

            z.runRescueList();
            Wait(z);
            Assert.False(AuslogicOpt.AuslogicOpt.IsListChanged);
            Assert.Contains("<changes>3</changes>", z.getAuslogicXML());

            z.rescueItem(0);
            Wait(z);
            Assert.Equal("1", z.GetResult());
            Assert.True(File.Exists(Path.Combine(root, "Disk", "c.log")));

            // A stop asked by another instance reaches the run this one started.
            for (int i = 0; i < 200; i++)
            {
                File.WriteAllText(Path.Combine(root, "Disk", "junk" + i + ".tmp"), "x");
            }
            z.RunClean(2);
            Thread.Sleep(1500);
            AuslogicOpt.AuslogicOpt other = new AuslogicOpt.AuslogicOpt(VCUtility.VCCommonFunc.Instance.LanguagePath);
            // A new instance sees the first one's run as not done, so the running state is shared,
            // not held per object.
            Assert.False(other.IsDoneScanning());
            other.StopScanning();
            Wait(other);
            Assert.Equal("", z.GetCleanResult());
            // 202 .tmp files are the 200 junk files plus a.tmp and b.tmp, so the stopped run
            // deleted none of them.
            Assert.Equal(202, Directory.GetFiles(Path.Combine(root, "Disk"), "*.tmp").Length);
        }
    }
}
