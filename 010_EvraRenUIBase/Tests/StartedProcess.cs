using System.Diagnostics;
using NUnit.Framework;

namespace EvraRen.UI.Base.Tests
{
    /// <summary>
    /// A program started in a process of its own with a home folder of its own (user settings, log), as the start tests
    /// run the programs: what it writes to standard output, once it has ended with exit code 0.
    /// </summary>
    internal static class StartedProcess
    {
        public static string Run(string folder, string commandLine, string home, int timeout)
        {
            var start = new ProcessStartInfo("mono", commandLine)
            {
                WorkingDirectory = folder,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            start.EnvironmentVariables["HOME"] = home;

            using (var program = Process.Start(start))
            {
                var output = program.StandardOutput.ReadToEndAsync();
                if (!program.WaitForExit(timeout))
                {
                    program.Kill();
                    Assert.Fail(commandLine + " did not end: " + output.Result);
                }

                Assert.That(program.ExitCode, Is.EqualTo(0), output.Result);
                return output.Result;
            }
        }
    }
}
