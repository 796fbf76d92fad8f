using System;
using System.Diagnostics;
using System.IO;
using EvraRen.Presenter.FlcAnalysis.Tests;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.FlcAnalysis.Tests
{
    /// <summary>
    /// FLC Analysis started as the launcher starts it (Tests/Start), in a process of its own with a home folder of its
    /// own; what it shows is read from its output.
    /// </summary>
    [TestFixture]
    public class StartTests : FlcProjectFixture
    {
        [Test]
        public void Start_ShowsTheLicenceDialogAndEndsWhenItIsClosed()
        {
            string output = Start("start");

            Assert.That(output, Is.EqualTo("licence dialog: " + AppTypesEnum.AppType.FlcAnalysis.GetDescription() + ", continue enabled: False" + Environment.NewLine +
                                           "returned" + Environment.NewLine));
        }

        [Test]
        public void InputFolder_IsAnalysedWhenTheMainFormIsShown()
        {
            string folder = NewFolder();
            var domain = StartDomain(10);
            MakeProject(domain, folder, "P1", 50, 0.25, 0.2);
            MakeProject(domain, folder, "P2", 20, 0.3);

            string output = Start("folder \"" + folder + "\"");

            Assert.That(output, Does.Contain("message: Summarization info:" + Environment.NewLine + Environment.NewLine + "2 projects found." + Environment.NewLine));
            Assert.That(output, Does.EndWith("measurements: P1, P2" + Environment.NewLine + "returned" + Environment.NewLine));
        }

        private string Start(string arguments)
        {
            var start = new ProcessStartInfo("mono", "EvraRen.FlcAnalysis.Start.exe " + arguments)
            {
                WorkingDirectory = TestContext.CurrentContext.TestDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["HOME"] = NewFolder();

            using (var program = Process.Start(start))
            {
                var output = program.StandardOutput.ReadToEndAsync();
                if (!program.WaitForExit(120000))
                {
                    program.Kill();
                    Assert.Fail("FLC Analysis did not end: " + output.Result);
                }

                Assert.That(program.ExitCode, Is.EqualTo(0), output.Result);
                return output.Result;
            }
        }
    }
}
