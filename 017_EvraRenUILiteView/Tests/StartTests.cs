using System;
using System.Diagnostics;
using System.IO;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.UI.LiteView.Tests
{
    /// <summary>
    /// LiteView started as the launcher starts it (Tests/Start), in a process of its own with a home folder of its own;
    /// what it shows is read from its output.
    /// </summary>
    [TestFixture]
    public class StartTests
    {
        [Test]
        public void Start_ShowsTheLicenceDialogAndEndsWhenItIsClosed()
        {
            string home = Path.Combine(Path.GetTempPath(), "LiteViewStart_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            var start = new ProcessStartInfo("mono", "EvraRen.UI.LiteView.Start.exe")
            {
                WorkingDirectory = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../Start/bin/Debug")),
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
                        Assert.Fail("LiteView did not end: " + output.Result);
                    }

                    Assert.That(program.ExitCode, Is.EqualTo(0), output.Result);
                    Assert.That(output.Result, Is.EqualTo("licence dialog: " + AppTypesEnum.AppType.LiteView.GetDescription() + ", continue enabled: False" +
                                                          Environment.NewLine + "returned" + Environment.NewLine));
                }
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
