using System;
using System.Collections.Generic;
using System.IO;
using EvraRen.Utilities;

namespace EvraRen.ExampleBrowser
{
    /// <inheritdoc />
    internal class ExamplesFolder : WebFolder
    {
        /// <summary>
        /// When creating an examples folder with categories the base can contains the date of the folder itself.
        /// </summary>
        public ExamplesFolder()
        {
        }

        /// <summary>
        /// Copies an existing web folder listing so it can be filtered to project files.
        /// </summary>
        public ExamplesFolder(WebFolder folder) : base(folder)
        {
        }

        /// <summary>
        /// Filter out None project files. Project files end with mpr.
        /// </summary>
        /// <param name="majorVersion"></param>
        public void FilterProjectFiles(int majorVersion)
        {
            var projectFiles = new List<string>();
            var cTimes = new List<DateTime>();

            // Files and FilesCTime are parallel lists, so each kept file takes the time at the
            // same index.
            for (var i = 0; i < Files.Count; i++)
                if (IsProjectFile(Files[i], majorVersion))
                {
                    projectFiles.Add(Files[i]);
                    cTimes.Add(FilesCTime[i]);
                }

            SetFiles(projectFiles, cTimes);
        }

        private static bool IsProjectFile(string fileName, int majorVersion)
        {
            // Ordinal suffix test on "mpr" with no dot, so any name ending in those letters
            // passes; of those, only the files of this major version ("Go_v7.mpr") are kept.
            var fileHasMPRExtension = fileName.EndsWith("mpr");

            if (!fileHasMPRExtension)
                return false;

            var versionMarker = string.Format(RemoteExampleBrowser.ProjectFileVersionFormat, majorVersion);
            return Path.GetFileNameWithoutExtension(fileName).EndsWith(versionMarker);
        }
    }
}
