using System;
using EvraRen.Presenter.FlcAnalysis.Tests;
using EvraRen.UI.Base.Tests;
using NUnit.Framework;

namespace EvraRen.FlcAnalysis.Tests
{
    /// <summary>
    /// FLC Analysis started behind the licence check with the folder that the launcher's /I gives (Tests/Start), in a
    /// process of its own with a home folder of its own; what it shows is read from its output. The start without a
    /// licence (the licence dialog) is the launcher's test of /A:FlcAnalysis (011).
    /// </summary>
    [TestFixture]
    public class StartTests : FlcProjectFixture
    {
        [Test]
        public void InputFolder_IsAnalysedWhenTheMainFormIsShown()
        {
            string folder = NewFolder();
            var domain = StartDomain(10);
            MakeProject(domain, folder, "P1", 50, 0.25, 0.2);
            MakeProject(domain, folder, "P2", 20, 0.3);

            string output = StartedProcess.Run(TestContext.CurrentContext.TestDirectory, "EvraRen.FlcAnalysis.Start.exe /A:FlcAnalysis \"" + folder + "\"", NewFolder(), 120000);

            Assert.That(output, Does.Contain("message: Summarization info:" + Environment.NewLine + Environment.NewLine + "2 projects found." + Environment.NewLine));
            Assert.That(output, Does.EndWith("measurements: P1, P2" + Environment.NewLine + "returned" + Environment.NewLine));
        }
    }
}
