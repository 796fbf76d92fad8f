using System;
using System.IO;
using System.Reflection;
using EvraRen.UI.Base.Tests;
using EvraRen.Utilities;
using NUnit.Framework;
using static EvraRen.Utilities.AppTypesEnum;

namespace EvraRen.UI.Launcher.Tests
{
    [TestFixture]
    public class LauncherTests
    {
        /// <summary>
        /// The launcher's Main (Tests/Start, in a process of its own with a home folder of its own) starts
        /// the program that /A names to its licence dialog, which the user closes; /? shows the usage first, and an
        /// application that names no program shows the usage and ends.
        /// </summary>
        [TestCase("/?", true, AppType.EvraRen)]
        [TestCase("/A:LiteView", false, AppType.LiteView)]
        [TestCase("/A:FlcAnalysis", false, AppType.FlcAnalysis)]
        [TestCase("/A:99", true, null)]
        public void Start_StartsTheProgramThatTheApplicationNames(string arguments, bool usage, AppType? program)
        {
            string expected = (usage ? "message: Allows to launch selected EvraRen tool." + Environment.NewLine : string.Empty) +
                              (program == null ? string.Empty : "licence dialog: " + program.Value.GetDescription() + Environment.NewLine) +
                              "ended" + Environment.NewLine;

            Assert.That(Start(arguments), Is.EqualTo(expected));
        }

        /// <summary>
        /// The switches as the launcher reads them: a value follows its switch with or without colons, quotes
        /// around the input are dropped, the application is named in any case, and only "/S" itself sets silent mode.
        /// </summary>
        [Test]
        public void Arguments_AreReadAsTheLauncherReadsThem()
        {
            string[] args = { "/opt/evraren/UI.Launcher.exe", "/aLiteView", "/AflcAnalysis", "/I::\"/data/project 1\"", "/T:COM3", "/s" };

            Assert.That(Call("GetArgumentValue", args, "/T"), Is.EqualTo("COM3"));
            Assert.That(Call("ParseApplicationType", args), Is.EqualTo(AppType.FlcAnalysis));
            Assert.That(Call("ParseApplicationType", new[] { "UI.Launcher.exe" }), Is.EqualTo(AppType.EvraRen));
            Assert.That(Call("ParseInputDirOrFile", args), Is.EqualTo("/data/project 1"));
            Assert.That(Call("ParseInputDirOrFile", new[] { "UI.Launcher.exe" }), Is.Null);
            Assert.That(Call("UseSilentMode", args), Is.False);
            Assert.That(Call("UseSilentMode", new[] { "UI.Launcher.exe", "/S" }), Is.True);
        }

        private static object Call(string method, string[] args, string argumentName = null)
        {
            return Assembly.Load("UI.Launcher").GetType("EvraRen.UI.Launcher.Program")
                           .GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic)
                           .Invoke(null, argumentName == null ? new object[] { args } : new object[] { args, argumentName });
        }

        private static string Start(string arguments)
        {
            string home = Path.Combine(Path.GetTempPath(), "LauncherStart_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            try
            {
                string folder = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "../../../Start/bin/Debug"));
                return StartedProcess.Run(folder, "UI.Launcher.Start.exe " + arguments, home, 90000);
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
