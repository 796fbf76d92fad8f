/*
 * Static helpers for folders, files, zip archives and Windows shortcuts. The delete and move
 * helpers do nothing when the source is missing. Most helpers turn any exception into an
 * IOException whose message prefixes the original one, so a caller catching IOException sees both
 * real I/O failures and argument errors.
 */
using System;
using System.IO;
using System.IO.Compression;
using WshShell = IWshRuntimeLibrary.WshShell;
using IWshShortcut = IWshRuntimeLibrary.IWshShortcut;

namespace EvraRen.Utilities
{
    public static class FileManager
    {
        public static void CreateFolderIfNotExists(string folderPath)
        {
            try
            {
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            }
            catch (Exception e)
            {
                throw new IOException("Create folder failed! " + e.Message);
            }
        }

        public static void DeleteFolderIfExists(string folderPath)
        {
            try
            {
                if (Directory.Exists(folderPath))
                {
                    // The recursive flag removes all contents together with the folder.
                    Directory.Delete(folderPath, true);
                }
            }
            catch (Exception e)
            {
                throw new IOException("Delete folder failed! " + e.Message);
            }
        }

        public static void DeleteFolderContent(string folderPath)
        {
            // Unlike the other helpers, this one silently ignores null, empty or missing paths and
            // lets exceptions from deleting pass through unwrapped. The folder itself is kept.
            if(!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
            { 
                // Delete all files
                var folder = new DirectoryInfo(folderPath);
                foreach (var file in folder.GetFiles())
                {
                    file.Delete();
                }

                // Delete all folders
                foreach (var subfolder in folder.GetDirectories())
                {
                    subfolder.Delete(true);
                }
            }
        }

        public static void DeleteFile(string filePath)
        {      
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                } 
            }
            catch (Exception e)
            {
                throw new IOException("Delete file failed! " + e.Message);
            } 
        }

        public static void MoveFile(string sourceFileName, string destFileName)
        {
            try
            {
                if (File.Exists(sourceFileName))
                {
                    // A missing source is a silent no-op. An existing destination or a missing
                    // target folder makes File.Move throw, which surfaces as an IOException.
                    File.Move(sourceFileName, destFileName);
                }
            }
            catch (Exception e)
            {
                throw new IOException("Moving file failed! " + e.Message);
            }
        }

        public static void MoveDirectory(string sourceDirName, string destDirName)
        {
            try
            {
                if (Directory.Exists(sourceDirName))
                {
                    Directory.Move(sourceDirName, destDirName);
                }
            }
            catch (Exception e)
            {
                throw new IOException("Moving directory failed! " + e.Message);
            }
        }

        public static string[] GetFilesInDirectoryByExtension(string directory, string extension)
        {
            if (directory == null)
            {
                throw new ArgumentNullException(nameof(directory));
            }

            if (extension == null)
            {
                throw new ArgumentNullException(nameof(extension));
            }

            // A missing directory gives an empty array rather than an error. The extension is
            // given without a dot, so "csv" becomes the pattern *.csv, and only the top folder is
            // searched.
            if (!Directory.Exists(directory))
            {
                return new string[] { };
            }

            return Directory.GetFiles(directory, "*." + extension);
        }

        public static void ExtractFileToDirectory(string archivePath, string outputDirectory)
        {
            try
            {
                using (var archive = ZipFile.Open(archivePath, ZipArchiveMode.Read))
                {
                    // An empty output directory means the current directory. The trailing
                    // separator makes the later prefix test exact, so with C:\out a path in
                    // C:\outside is not taken as inside.
                    var basePath = Path.GetFullPath(outputDirectory.Length == 0 ? "." : outputDirectory);
                    if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
                    {
                        basePath += Path.DirectorySeparatorChar;
                    }

                    foreach (var entry in archive.Entries)
                    {
                        // Combining and normalizing the entry name resolves any ".." segments, so
                        // the prefix test below sees the real target path.
                        var destinationPath = Path.GetFullPath(Path.Combine(outputDirectory, entry.FullName));

                        string fileDir = Path.GetFullPath(Path.GetDirectoryName(destinationPath));

                        // skip directories
                        if (Path.GetFileName(destinationPath) == string.Empty) {
                            continue;
                        }

                        // An entry resolving outside the output folder aborts the whole
                        // extraction, and files already written by earlier entries stay on disk.
                        // The comparison ignores case.
                        if (!destinationPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new IOException("Entry '" + entry.FullName + "' is outside of the output directory.");
                        }
                        
                        // Parent folders are created for each file, because entries may come
                        // without separate directory entries.
                        CreateFolderIfNotExists(fileDir);

                        // Existing files are overwritten.
                        entry.ExtractToFile(destinationPath, true);
                    }
                }
            }
            catch (Exception e)
            {
                // The message also carries the inner message, such as the outside-directory error
                // above.
                throw new IOException("Extracting archive file failed! " + e.Message);
            }
        }

        public static DateTime GetFileCreationTime(string filePath)
        {
            try
            {
                // Both time getters return local time and wrap failures in the same way as the
                // other helpers.
                return File.GetCreationTime(filePath);
            }
            catch (Exception e)
            {
                throw new IOException("Get file creation time failed! " + e.Message);
            }
        }

        public static DateTime GetFileModificationTime(string filePath)
        {
            try
            {
                return File.GetLastWriteTime(filePath);
            }
            catch (Exception e)
            {
                throw new IOException("Get file modification time failed! " + e.Message);
            }
        }

        public static void CreateShortcut(string targetPath, string shortcutPath, string iconPath = null,
            string arguments = null)
        {
            // Both paths are checked before the Windows Script Host shell object is created. A
            // null icon or argument list becomes an empty string.
            if (string.IsNullOrEmpty(targetPath))
            {
                throw new ArgumentException("targetPath must be defined.");
            }

            if (string.IsNullOrEmpty(shortcutPath))
            {
                throw new ArgumentException("shortcutPath must be defined.");
            }

            var shell = new WshShell();

            IWshShortcut shortCut = shell.CreateShortcut(shortcutPath);
            shortCut.TargetPath = targetPath;
            shortCut.Arguments = arguments ?? string.Empty;
            shortCut.IconLocation = iconPath ?? string.Empty;
            // Nothing is written to disk until Save is called.
            shortCut.Save();
        }
    }
}
