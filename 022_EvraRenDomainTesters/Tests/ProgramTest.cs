/*
 * Runs the assembly that holds TestingMachineFactory as a separate process under mono. A
 * background task reads its standard output until the confirmation token appears or the output
 * ends. The finally block kills the process if it is still running.
 */
using System.Diagnostics;
using System.Threading.Tasks;
using NUnit.Framework;

namespace EvraRen.Domain.Testers.Tests
{
    [TestFixture]
    public class ProgramTest
    {
        /// <summary>
        /// The exe exits with 1 when its factory host does not open; it prints the token its starters wait for once
        /// the host is open.
        /// </summary>
        [Test]
        public void ProgramOpensTheFactoryHostAndPrintsInit()
        {
            var start = new ProcessStartInfo("mono", "\"" + typeof(TestingMachineFactory).Assembly.Location + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process program = Process.Start(start))
            {
                try
                {
                    // The read loop runs on its own task so the test can bound it with a timeout,
                    // because ReadLine blocks until a line arrives or the stream closes.
                    Task<bool> initSeen = Task.Run(() =>
                    {
                        string line;
                        while ((line = program.StandardOutput.ReadLine()) != null)
                        {
                            if (line == ServiceAddresses.ServiceInitializationConfirmationToken)
                            {
                                return true;
                            }
                        }
                        return false;
                    });
                    // If Wait gives up after 30 seconds, the && skips Result and so never blocks.
                    // A true Result means the token was seen, not that the output closed.
                    Assert.IsTrue(initSeen.Wait(30000) && initSeen.Result, "The program did not print init.");
                    Assert.IsFalse(program.HasExited);
                }
                finally
                {
                    // Kill is called only on a running process, so cleanup does not fail on one
                    // that has already exited.
                    if (!program.HasExited)
                    {
                        program.Kill();
                    }
                }
            }
        }
    }
}
