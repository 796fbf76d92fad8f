using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// Job 1: EvraRen starts in a process of its own (as UI.Launcher.exe /A:EvraRen starts it) and reaches the licence
    /// check, which shows its dialog; closed, the program ends.
    /// </summary>
    [TestFixture]
    public class StartTests
    {
        [Test]
        public void Start_ReachesTheLicenceDialog_AndEndsWhenItIsClosed()
        {
            string home = Path.Combine(Path.GetTempPath(), "EvraRenStart_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            string startFolder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../Start/bin/Debug"));
            var start = new ProcessStartInfo("mono", "EvraRen.UI.Start.exe")
            {
                WorkingDirectory = startFolder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["HOME"] = home;

            try
            {
                using (var program = Process.Start(start))
                {
                    var output = program.StandardOutput.ReadToEndAsync();
                    if (!program.WaitForExit(90000))
                    {
                        program.Kill();
                        Assert.Fail("The program did not end: " + output.Result);
                    }

                    Assert.That(program.ExitCode, Is.EqualTo(0), output.Result);
                    Assert.That(output.Result, Does.Contain("licence dialog: EvraRen" + Environment.NewLine + "ended"));
                }
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
