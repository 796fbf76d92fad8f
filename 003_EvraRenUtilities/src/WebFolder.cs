using System;
using System.Collections.Generic;

namespace EvraRen.Utilities
{
    /// <summary>
    /// The content of one folder, on a web server or on disk: the names of its files with the
    /// creation time of each, and the names of its subfolders.
    /// </summary>
    public class WebFolder
    {
        private readonly List<string> _files = new List<string>();
        private readonly List<DateTime> _filesCTime = new List<DateTime>();
        private readonly List<string> _subfolders = new List<string>();

        public WebFolder()
        {
        }

        public WebFolder(WebFolder folder)
        {
            SetFiles(folder.Files, folder.FilesCTime);
            _subfolders.AddRange(folder.Subfolders);
        }

        /// <summary>
        /// File names; the creation time of each stands at the same index of <see cref="FilesCTime"/>.
        /// </summary>
        public IReadOnlyList<string> Files => _files;

        public IReadOnlyList<DateTime> FilesCTime => _filesCTime;

        public IReadOnlyList<string> Subfolders => _subfolders;

        public void AddFile(string fileName, DateTime creationTime)
        {
            _files.Add(fileName);
            _filesCTime.Add(creationTime);
        }

        public void AddSubfolder(string folderName)
        {
            _subfolders.Add(folderName);
        }

        /// <summary>
        /// Replaces the files with the given names and their creation times.
        /// </summary>
        protected void SetFiles(IEnumerable<string> fileNames, IEnumerable<DateTime> creationTimes)
        {
            _files.Clear();
            _files.AddRange(fileNames);
            _filesCTime.Clear();
            _filesCTime.AddRange(creationTimes);
        }
    }
}
