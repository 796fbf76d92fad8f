using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using log4net;

namespace EvraRen.Presenter.Services
{
    /// <summary>
    /// Provides the functionality to update the internal references of renamed project directories.
    /// </summary>
    public static class ProjectReferenceUpdaterService
    {
        /// <summary>
        /// Matches a directory name at the start of element text and followed by a backslash. For
        /// example, "Run1" becomes "&gt;Run1\".
        /// </summary>
        private const string XmlProjectReferenceFormat = ">{0}\\";

        /// <summary>
        /// Updates all project references in given project files.
        /// </summary>
        /// <param name="projectPaths">The paths to project files.</param>
        /// <param name="oldProjectDirName">The name of the old project directory (without any slashes).</param>
        /// <param name="newProjectDirName">The name of the new project directory (without any slashes).</param>
        public static void UpdateProjectReferences(IList<string> projectPaths,
            string oldProjectDirName, string newProjectDirName)
        {
            // Each path is handled in turn. An archive without exactly one entry throws and stops
            // the remaining paths.
            foreach (var item in projectPaths)
            {
                var xmlFilePath = Path.GetTempFileName();
                using (var archive = ZipFile.OpenRead(item))
                {
                    if (archive.Entries.Count != 1)
                    {
                        throw new IOException("Archive is invalid or corrupt!");
                    }

                    archive.Entries[0].ExtractToFile(xmlFilePath, true);
                }

                var xmlText = File.ReadAllText(xmlFilePath);
                var oldReferenceName = string.Format(XmlProjectReferenceFormat, oldProjectDirName);

                // Only files that contain the old reference are rewritten. Others are left as they
                // were.
                if (xmlText.Contains(oldReferenceName))
                {
                    var fixedReferenceName = string.Format(XmlProjectReferenceFormat, newProjectDirName);
                    xmlText = xmlText.Replace(oldReferenceName, fixedReferenceName);

                    // FileMode.Create truncates the original archive. It is rebuilt with one entry
                    // named after the project file with an .xml extension.
                    using (var fileStream = new FileStream(item, FileMode.Create))
                    {
                        using (var archive = new ZipArchive(fileStream, ZipArchiveMode.Create))
                        {
                            var fileName = Path.ChangeExtension(Path.GetFileName(item), "xml");
                            using (var entryStream = new StreamWriter(archive.CreateEntry(fileName).Open()))
                            {
                                entryStream.Write(xmlText);
                            }
                        }
                    }
                }

                File.Delete(xmlFilePath);
            }
        }
    }
}
