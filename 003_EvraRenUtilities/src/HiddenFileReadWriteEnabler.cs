using System;
using System.IO;

namespace EvraRen.Utilities {

    /// <summary>
    ///     This is a simple wrapper that will enable reading/writing of hidden files (ignoring FileAttributes)
    ///     which a call to File.Move fails to do.
    /// </summary>
    /// <example>
    ///     using (new HiddenFileReadWriteEnabler(sourcePath))
    ///     using (new HiddenFileReadWriteEnabler(destPath))
    ///     {
    ///     File.Move(sourcePath, destPath);
    ///     }
    /// </example>
    public sealed class HiddenFileReadWriteEnabler : IDisposable {
        private readonly string _filePath;
        private readonly FileAttributes _origAttribs;

        /// <summary>
        /// If the file does not exist yet, nothing is changed and the remembered attributes stay
        /// empty.
        /// </summary>
        public HiddenFileReadWriteEnabler(string filePath) {
            _filePath = filePath;
            if (File.Exists(filePath)) {
                _origAttribs = File.GetAttributes(_filePath);
                File.SetAttributes(_filePath, FileAttributes.Normal);
            }
        }

        public void Dispose() {
            if (File.Exists(_filePath)) {
                // The file ends up hidden after disposal even if it was not hidden before,
                // including a file created meanwhile.
                File.SetAttributes(_filePath, _origAttribs | FileAttributes.Hidden); // restore hidden attrib flag
            }
        }
    }
}
