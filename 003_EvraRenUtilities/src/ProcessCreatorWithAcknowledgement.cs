using System;
using System.Diagnostics;
using System.Threading;

namespace EvraRen.Utilities
{
    /// <summary>
    ///     Tool for starting new process that is expected to send output with given acknowledgement text.
    /// </summary>
    public class ProcessCreatorWithAcknowledgement
    {
        private readonly string _ackString;
        /// <summary>
        /// Written by the output-reading thread and read by the polling loop.
        /// </summary>
        private volatile bool _processInitialized;

        /// <param name="ackString">
        ///     Acknowledge text which is expected to be send by process to output stream when process
        ///     is launched and ready for work.
        /// </param>
        public ProcessCreatorWithAcknowledgement(string ackString)
        {
            if (string.IsNullOrWhiteSpace(ackString)) throw new ArgumentException("Acknowledgement string cannot be empty");

            _ackString = ackString;
        }

        /// <summary>
        ///     Starts new process and waits for acknowledgment from process output.
        /// </summary>
        /// <param name="exeFilename">Name of executable file to create</param>
        /// <param name="arguments">Optional arguments.</param>
        /// <returns>Created process when it's successfully created with acknowledgement, otherwise returns <c>null</c></returns>
        public Process TryCreate(string exeFilename, string arguments)
        {
            if (string.IsNullOrWhiteSpace(exeFilename))
                throw new ArgumentException("Process filename cannot be empty.");

            var process = CreateIdleProcess(exeFilename, arguments);
            if (StartAndWaitForInitialization(process))
            {
                return process;
            }
            else
            {
                // After a timeout the process may still be running, so it is killed before
                // disposal. Only an acknowledged process is returned, and the caller then owns it.
                if (!process.HasExited)
                    process.Kill();
                process.Dispose();
                return null;
            }
        }


        private static Process CreateIdleProcess(string exeFilename, string arguments)
        {
            return new Process
            {
                StartInfo =
                {
                    CreateNoWindow = true,
                    FileName = exeFilename,
                    Arguments = arguments,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false
                }
            };
        }

        private bool StartAndWaitForInitialization(Process process)
        {
            //wait until process is ready
            bool waitingSuccess = true;
            _processInitialized = false;

            // Attached before Start so an early acknowledgement line is not missed.
            process.OutputDataReceived += StartTestingMachineProcess_OutputDataReceived;

            process.Start();
            process.BeginOutputReadLine();
            // Error output is read and discarded so the child does not block on a full stderr
            // pipe.
            process.BeginErrorReadLine();


            var startTime = DateTime.Now;
            // Polls every 100 ms. Gives up when the process exits or when the Seconds component of
            // the elapsed time reaches 10.
            while (!_processInitialized)
            {
                if (process.HasExited || (DateTime.Now - startTime).Seconds >= 10)
                {
                    waitingSuccess = false;
                    break;
                }
                Thread.Sleep(100);
            }
            process.OutputDataReceived -= StartTestingMachineProcess_OutputDataReceived;

            return waitingSuccess;
        }

        private void StartTestingMachineProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // Only an exact whole-line match counts.
            if (e.Data == _ackString)
                _processInitialized = true;
        }
    }
}
