/*
 * Each test runs the trial program under mono in a process of its own, with HOME pointing at a
 * fresh temporary folder. It then checks the lines the program wrote to standard output and the
 * files it left in that folder. SetUp creates the folder before each test, and TearDown deletes it
 * with everything in it afterwards.
 */
using System;
using System.IO;
using NUnit.Framework;
using EvraRen.Utilities;

namespace EvraRen.UI.Base.Tests
{
    /// <summary>
    /// Starts the trial program (Tests/TrialStart), built on ProgramBase as the three programs are, in a process of its own
    /// with a home folder of its own, and reads what it writes.
    /// </summary>
    [TestFixture]
    public class ProgramStartTests
    {
        private string _home;

        [SetUp]
        public void SetUp()
        {
            // The "N" GUID format gives 32 hex digits with no hyphens, so each test gets its own
            // folder name.
            _home = Path.Combine(Path.GetTempPath(), "UIBaseStart_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_home);
        }

        [TearDown]
        public void TearDown()
        {
            // Recursive, so the log and user.config the program wrote go with the folder.
            Directory.Delete(_home, true);
        }

        [Test]
        public void StartWithoutLicence_ShowsTheTrialDialogWithContinueDisabledAndEndsWhenItIsClosed()
        {
            string output = RunTrialProgram("trial");

            // The expected text includes the newline, so the title must be the whole line and not
            // just a prefix of it.
            Assert.That(output, Does.Contain("title: " + AppTypesEnum.AppType.EvraRen.GetDescription() + Environment.NewLine));
            Assert.That(output, Does.Contain("continue enabled: False"));
            Assert.That(output, Does.Contain("licence: refused"));
            // The log goes where GetLogFilePath() points.
            string log = File.ReadAllText(Path.Combine(_home, "EvraRen", "log", "log.txt"));
            Assert.That(log, Does.Contain("Started trial program"));
        }

        [Test]
        public void RunApplication_ShowsTheFormThatTheViewFactoryMapsTheMainViewTo()
        {
            string output = RunTrialProgram("main");

            Assert.That(output, Does.Contain("main window shown: Trial main window"));
            Assert.That(output, Does.Contain("view: ICommonApplicationMainView, linked: True"));
            Assert.That(output, Does.Contain("finished"));
            // Exactly one user.config under the per-test home shows that the settings were saved
            // there.
            Assert.That(Directory.GetFiles(_home, "user.config", SearchOption.AllDirectories), Has.Length.EqualTo(1));
        }

        private string RunTrialProgram(string mode)
        {
            // StartedProcess fails the test if the program runs longer than 60 s or exits with a
            // code other than 0.
            return StartedProcess.Run(TestContext.CurrentContext.TestDirectory, "EvraRen.UI.Base.TrialStart.exe " + mode, _home, 60000);
        }
    }
}
