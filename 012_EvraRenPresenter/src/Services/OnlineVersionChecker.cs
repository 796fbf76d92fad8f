/*
 * Checks a product web page for newer released versions and reports the outcome through
 * VersionCheckFinished. PerformCheck queues CheckVersion on a thread-pool task, so the event is
 * raised on that background thread. CheckVersion compares the running assembly version with the
 * newest versions cached in the hidden system settings. It downloads the page only when no newer
 * major or minor version is cached or when notification is forced. It then parses installer file
 * names with a regex and raises the event when forced or when something newer turned up.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using log4net;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Services
{
    /// <summary>
    /// NewerVersionDetected refers to a higher major or minor version; NewerRevisionDetected refers
    /// to a higher build or revision within the running major and minor.
    /// </summary>
    public class VersionCheckEventArgs : EventArgs
    {
        public VersionCheckEventArgs(bool newerVersionDetected, bool newerRevisionDetected)
        {
            NewerVersionDetected = newerVersionDetected;
            NewerRevisionDetected = newerRevisionDetected;
        }

        public bool NewerVersionDetected { get; }
        public bool NewerRevisionDetected { get; }
    }

    public sealed class OnlineVersionChecker
    {
        public event EventHandler<VersionCheckEventArgs>? VersionCheckFinished;

        private static readonly ILog Log = LogManager.GetLogger(
            MethodBase.GetCurrentMethod()?.DeclaringType!);

        /// <summary>
        /// Single shared instance behind a private constructor, so every subscriber attaches to
        /// this one event.
        /// </summary>
        public static OnlineVersionChecker Instance { get; } = new OnlineVersionChecker();

        private OnlineVersionChecker() { }

        [SuppressMessage("ReSharper", "ContextualLoggerProblem", Justification = "static logger instance required here")]
        public void PerformCheck(bool forceNotification)
        {
            Task.Run(() => CheckVersion(forceNotification));
        }

        /// <summary>
        /// Captures major, minor, build and revision from an installer file name ending in .exe,
        /// with an optional _beta suffix before the extension.
        /// </summary>
        private const string MercuryInstallPattern = @"Mercury.*_(?<major>\d+)\.(?<minor>\d+)\.(?<build>\d+)\.(?<revision>\d+)(?<beta>_beta)?\.exe";

        [SuppressMessage("ReSharper", "ContextualLoggerProblem", Justification = "static logger instance required here")]
        private void CheckVersion(bool forceNotification)
        {
            var productVersionPage = LicenseManager.RegistrationManager.Instance.CurrentMapper.ProductVersionPage;
            // With no version page configured, nothing is checked and no event is raised, even
            // when notification is forced.
            if (string.IsNullOrEmpty(productVersionPage))
            {
                return;
            }

            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            var productVersion = System.Windows.Forms.Application.ProductVersion;

            var hiddenSystemInfo = SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo;

            // The cached build and revision apply only to the running major and minor version, so
            // they are reset to 0 when those change. Example: cache written under 2.1, program now
            // at 2.2, so NewestBuild and NewestRevision restart from 0.
            if (hiddenSystemInfo.ActualMajorVersion != assemblyVersion.Major || hiddenSystemInfo.ActualMinorVersion != assemblyVersion.Minor)
            {
                hiddenSystemInfo.ActualMajorVersion = assemblyVersion.Major;
                hiddenSystemInfo.ActualMinorVersion = assemblyVersion.Minor;

                hiddenSystemInfo.NewestBuild = 0;
                hiddenSystemInfo.NewestRevision = 0;
            }

            var hasNewerMajorMinor = hiddenSystemInfo.NewestMajorVersion > assemblyVersion.Major || hiddenSystemInfo.NewestMajorVersion == assemblyVersion.Major && hiddenSystemInfo.NewestMinorVersion > assemblyVersion.Minor;
            var hasNewerBuildRevision = hiddenSystemInfo.NewestBuild > assemblyVersion.Build || hiddenSystemInfo.NewestBuild == assemblyVersion.Build && hiddenSystemInfo.NewestRevision > assemblyVersion.Revision;

            // If the cache already shows a newer major or minor, the download and the event are
            // skipped unless notification is forced.
            if (hasNewerMajorMinor && !forceNotification)
            {
                return;
            }

            var newerMajorMinorDetected = false;
            var newerBuildRevisionDetected = false;

            try
            {
                var response = WebHelper.GetResponse(new Uri(productVersionPage));

                var mercuryInstallRegex = new Regex(MercuryInstallPattern);
                var matches = mercuryInstallRegex.Matches(response);

                for (var i = 0; i < matches.Count; i++)
                {
                    var match = matches[i];
                    if (string.IsNullOrEmpty(match.Value))
                    {
                        continue;
                    }

                    // Beta installers are considered only when the running product version string
                    // ends with beta.
                    if (match.Groups["beta"].Success && !productVersion.EndsWith("beta"))
                    {
                        continue;
                    }

                    var major = StringConversions.ConvertTo<int>(match.Groups["major"].Value);
                    var minor = StringConversions.ConvertTo<int>(match.Groups["minor"].Value);
                    var build = StringConversions.ConvertTo<int>(match.Groups["build"].Value);
                    var revision = StringConversions.ConvertTo<int>(match.Groups["revision"].Value);

                    if (!hasNewerMajorMinor)
                    {
                        if (major > assemblyVersion.Major || major == assemblyVersion.Major && minor > assemblyVersion.Minor)
                        {
                            newerMajorMinorDetected = true;

                            // Major and minor are each raised to their own maximum over the
                            // matches, independently of each other.
                            hiddenSystemInfo.NewestMajorVersion = Math.Max(hiddenSystemInfo.NewestMajorVersion, major);
                            hiddenSystemInfo.NewestMinorVersion = Math.Max(hiddenSystemInfo.NewestMinorVersion, minor);
                        }
                    }

                    // Build and revision updates come only from installers with the running major
                    // and minor, and only when the cache did not already show a newer build or
                    // revision.
                    if (!hasNewerBuildRevision && major == assemblyVersion.Major && minor == assemblyVersion.Minor)
                    {
                        if (build > assemblyVersion.Build || build == assemblyVersion.Build && revision > assemblyVersion.Revision)
                        {
                            newerBuildRevisionDetected = true;

                            hiddenSystemInfo.NewestBuild = Math.Max(hiddenSystemInfo.NewestBuild, build);
                            hiddenSystemInfo.NewestRevision = Math.Max(hiddenSystemInfo.NewestRevision, revision);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed download or parse is only logged; any flags set before the failure
                // remain and can still raise the event.
                Log.Error("Unable to perform a version check!", ex);
            }

            // Non-short-circuit | on plain booleans behaves like || here. The event flags merge
            // what the cache already knew with what this run found.
            if (forceNotification | newerMajorMinorDetected | newerBuildRevisionDetected)
            {
                VersionCheckFinished?.Invoke(this,
                    new VersionCheckEventArgs(hasNewerMajorMinor | newerMajorMinorDetected, hasNewerBuildRevision | newerBuildRevisionDetected));
            }
        }
    }
}
