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
        /// Job 5: the system settings dialog resets the settings to the factory values, but for the password, and saves
        /// them to the user settings when it closes.
        /// </summary>
        [Test]
        public void SettingsDialog_ResetsAndSavesTheSystemSettings_KeepingThePassword()
        {
            Assert.That(Run(), Does.Contain("do not auto-save projects: False"));

            string saved = File.ReadAllText(Directory.GetFiles(_home, "user.config", SearchOption.AllDirectories)[0]);
            Assert.That(saved, Does.Contain("<DoNotAutoSaveProjects>false</DoNotAutoSaveProjects>"));
            string hash = Regex.Match(saved, "<HashedPassword>([^<]*)</HashedPassword>").Groups[1].Value;
            Assert.That(PasswordHash.ValidatePassword("secret", hash), Is.True);
        }

        private string Run()
        {
            string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../Start/bin/Debug"));
            var start = new ProcessStartInfo("mono", "EvraRen.UI.Start.exe")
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
