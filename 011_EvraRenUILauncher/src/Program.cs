/*
 * Reads the command line, picks one of three tool programs by the /A switch and runs it on the /I
 * path with the /T text. GetArgumentValue finds each switch, and the parse helpers clean up or
 * convert its value. Main then builds the chosen IMercuryProgram, runs it and disposes it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using EvraRen.UI.Base;
using EvraRen.UI.Launcher.Properties;
using EvraRen.Utilities;
using static EvraRen.Utilities.AppTypesEnum;

namespace EvraRen.UI.Launcher
{
    static class Program
    {
        /// <summary>
        /// The entry point of the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Runs first, on the STA thread Main starts on, before any dialog can be shown.
            ThreadAccessChecker.SetCurrentThreadAsMainUiThread();

            // The array starts with the executable path, so every scan below also checks that
            // entry.
            string[] args = Environment.GetCommandLineArgs();

            // This only shows the usage text, and the launch goes on after the box is closed.
            ShowHelpIfNeeded(args);

            AppType applicationType = ParseApplicationType(args);
            string inputDirOrFilePath = ParseInputDirOrFile(args);
            string toolSpecificArguments = ParseToolSpecificArguments(args);
            bool silentMode = UseSilentMode(args);

            IMercuryProgram mercuryProgram;

            switch (applicationType)
            {
                case AppType.EvraRen:
                    // Only this tool receives the /S flag.
                    mercuryProgram = new UI.Program(silentMode);
                    break;

                case AppType.LiteView:
                    mercuryProgram = new LiteView.Program();
                    break;

                case AppType.FlcAnalysis:
                    mercuryProgram = new FlcAnalysis.Program();
                    break;

                // Reached when /A parses to a value that matches none of the three cases, for
                // example a number such as /A:99.
                default:
                    MessageBox.Show(GetUsage());
                    return;
            }

            // Run comes before Dispose. If /I or /T is absent, null is passed for it.
            mercuryProgram.Run(inputDirOrFilePath, toolSpecificArguments);
            mercuryProgram.Dispose();
        }

        static void ShowHelpIfNeeded(string[] args)
        {
            if (args.Any(a => a.Contains("/?")))
            {
                MessageBox.Show(GetUsage());
            }
        }

        static AppType ParseApplicationType(string[] args)
        {
            AppType applicationType = AppType.EvraRen;

            string argumentValue = GetArgumentValue(args, "/A");

            if (argumentValue != null)
            {
                // If parsing fails, TryParse sets the value to the enum's zero value instead of
                // keeping EvraRen. Numeric text is also accepted.
                Enum.TryParse(argumentValue, true, out applicationType);
            }

            return applicationType;
        }

        static string ParseInputDirOrFile(string[] args)
        {
            string argumentValue = GetArgumentValue(args, "/I");

            if (argumentValue != null)
            {
                // Strips surrounding quotes, so /I:"C:\data" yields C:\data.
                argumentValue = argumentValue.TrimStart('\"');
                argumentValue = argumentValue.TrimEnd('\"');
            }

            return argumentValue;
        }

        static bool UseSilentMode(string[] args)
        {
            // Matches only the exact, case-sensitive text /S, so /s or /S: does not turn on silent
            // mode.
            return (args.FirstOrDefault(a => a == "/S") != null);
        }

        static string ParseToolSpecificArguments(string[] args)
        {
            return GetArgumentValue(args, "/T");
        }

        /// <summary>
        /// Расширенный Parser аргументов
        /// Возвращает остаток первого аргумента, начинающегося с argumentName,
        /// без ведущих ":"
        /// Если такого аргумента нет - возвращается null 
        /// </summary>
        internal static string GetArgumentValue(string[] args, string argumentName)
        {
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            if (string.IsNullOrEmpty(argumentName))
            {
                throw new ArgumentException("Value cannot be null or empty.", "argumentName");
            }

            // StartsWith is case-sensitive and the first match wins, so /a is ignored and
            // /Anything counts as /A.
            string argument = args.FirstOrDefault(a => a.StartsWith(argumentName));

            if (argument != null)
            {
                // Drops two characters, the length of every switch name passed here. For /T:abc
                // this gives :abc, and the colon trim then gives abc.
                argument = argument.Substring(2);
                argument = argument.TrimStart(new[] { ':' });
            }

            return argument;
        }

        static string GetUsage()
        {
            return
                "Allows to launch selected EvraRen tool.\n\n" +
                "UI.Launcher.exe [/A[:]application] [/I[:]input dir or file] [/T[:]tool arguments]\n\n" +
                String.Format("{0,-40} {1}\n", "[/A[:]application]", "Application type. " + AppType.EvraRen.ToString() + " is default.") +
                String.Format("{0,-40} {1}\n", "application", String.Join(",", Enum.GetNames(typeof(AppType)))) +
                String.Format("{0,-40} Input directory or file.\n", "[/I[:]input dir or file]") +
                String.Format("{0,-40} Tool specific arguments. \n", "[/T[:]tool arguments]") +

                String.Format("{0,-40} Silent mode, which allows to suppress modal question dialogs.\n", "[/S]");
        }
    }
}
