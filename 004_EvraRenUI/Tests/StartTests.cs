using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The program in a process of its own (tests/Start), with a home folder of its own for the user settings.
    /// </summary>
    [TestFixture]
    public class StartTests
    {
        private string _home;

        [SetUp]
        public void SetUp()
        {
            _home = Path.Combine(Path.GetTempPath(), "EvraRenStart_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_home);
        }

        [TearDown]
        public void TearDown() => Directory.Delete(_home, true);

        /// <summary>
        /// A value of the application parameters is changed in the system settings dialog's grid (one out of its
        /// range is refused with its message) and saved to the user settings when the dialog closes; the next start
        /// reads it, and the dialog resets the settings to the factory values, but for the password, and saves them.
        /// </summary>
        [Test]
        public void SettingsDialog_EditsInTheGridAndResetsTheSystemSettings_KeepingThePassword()
        {
            string edited = Run("grid");
            Assert.That(edited, Does.Contain("message: Value must be in the <1; 15> range."));
            Assert.That(edited, Does.Contain("UI refresh rate when idle: 12"));

            string reset = Run("");
            Assert.That(reset, Does.Contain("UI refresh rate when idle, loaded: 12"));
            Assert.That(reset, Does.Contain("UI refresh rate when idle: 5"));
            Assert.That(reset, Does.Contain("do not auto-save projects: False"));

            string saved = File.ReadAllText(Directory.GetFiles(_home, "user.config", SearchOption.AllDirectories)[0]);
            Assert.That(saved, Does.Contain("<DoNotAutoSaveProjects>false</DoNotAutoSaveProjects>"));
            string hash = Regex.Match(saved, "<HashedPassword>([^<]*)</HashedPassword>").Groups[1].Value;
            Assert.That(PasswordHash.ValidatePassword("secret", hash), Is.True);
        }

        private string Run(string arguments)
        {
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../Start/bin/Debug"));
            var start = new ProcessStartInfo("mono", "EvraRen.UI.Start.exe " + arguments)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["HOME"] = _home;

            using (var program = Process.Start(start))
            {
                var output = program.StandardOutput.ReadToEndAsync();
                if (!program.WaitForExit(90000))
                {
                    program.Kill();
                    Assert.Fail("The program did not end: " + output.Result);
                }

                Assert.That(program.ExitCode, Is.EqualTo(0), output.Result);
                return output.Result;
            }
        }
    }
}
