using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EvraRen.Presenter.Utils
{
    /// <summary>
    /// The user's recently used files, most recent first, kept one path a line in a text file of
    /// the user's application data folder.
    /// </summary>
    public class RecentFilesManager
    {
        private const int MaxStoredFileCount = 50;

        private readonly string _listFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "EvraRen", "RecentFiles.txt");

        /// <summary>
        /// Puts the file at the top of the list; an earlier entry of the same file is dropped.
        /// </summary>
        public void AddToRecentlyUsedList(string filePath)
        {
            var fullPath = Path.GetFullPath(filePath);
            var files = ReadList();
            files.RemoveAll(item => string.Equals(item, fullPath, StringComparison.OrdinalIgnoreCase));
            files.Insert(0, fullPath);
            WriteList(files.Take(MaxStoredFileCount));
        }

        public void RemoveFromRecentlyUsedList(string filePath)
        {
            var fullPath = Path.GetFullPath(filePath);
            var files = ReadList();
            if (files.RemoveAll(item => string.Equals(item, fullPath, StringComparison.OrdinalIgnoreCase)) > 0)
            {
                WriteList(files);
            }
        }

        /// <summary>
        /// The recently used files with the given extension (without the dot), most recent first.
        /// </summary>
        public IReadOnlyList<string> GetMostRecentList(string extension)
        {
            return ReadList()
                .Where(item => string.Equals(Path.GetExtension(item).TrimStart('.'), extension, StringComparison.OrdinalIgnoreCase))
                .ToArray();
        }

        private List<string> ReadList()
        {
            return File.Exists(_listFilePath)
                ? File.ReadAllLines(_listFilePath).Where(line => !string.IsNullOrWhiteSpace(line)).ToList()
                : new List<string>();
        }

        private void WriteList(IEnumerable<string> files)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_listFilePath));
            File.WriteAllLines(_listFilePath, files);
        }
    }
}
