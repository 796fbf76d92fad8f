/*
 * Starts the tester process by setting the default UI culture from an optional /L argument,
 * creating the form that hosts the factory service, and running a message loop with no main form.
 * The process keeps running until it exits through Environment.Exit.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.Domain.Testers
{
    class Program
    {
        private const string LanguageArgument = "/L";

        static void Main()
        {
            SetLanguage(Environment.GetCommandLineArgs());
            var form = new TestingMachineForm();
            Application.Run();
        }

        private static void SetLanguage(string[] arguments)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException("arguments");
            }
            var languageString = arguments.FirstOrDefault(a => a.StartsWith(LanguageArgument)) ?? String.Empty;
            if (!String.IsNullOrEmpty(languageString))
            {
                // Both "/L:de" and "/Lde" yield "de". With no /L argument the string stays empty,
                // which selects the invariant culture.
                languageString = languageString.Substring(2);
                languageString = languageString.TrimStart(':');
            }
            CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(languageString);
        }
    }
}
