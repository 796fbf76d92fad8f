/*
 * Base for the options that describe a project copy. It checks the target file path and holds it
 * together with the flags for copying computed data and notes, all fixed at construction.
 */
using System;

namespace EvraRen.Domain.DataTypes.ProjectInfo
{
    public abstract class CopyProjectInfo
    {
        protected CopyProjectInfo(string filePath, bool copyComputedData, bool copyNotes)
        {
            // Null or empty paths throw before any property is set; whitespace-only paths pass the
            // check.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentException("name cannot be empty");
            }

            ProjectFilePath = filePath;
            CopyComputedData = copyComputedData;
            CopyNotes = copyNotes;
        }

        public string ProjectFilePath { get; }
        public bool CopyComputedData { get; }
        public bool CopyNotes { get; }
    }
}
