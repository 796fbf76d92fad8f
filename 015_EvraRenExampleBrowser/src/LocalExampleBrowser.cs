using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;

namespace EvraRen.ExampleBrowser
{
    /// <inheritdoc />
    public class LocalExampleBrowser
    {
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private readonly AppFilePaths _appFilePaths;
        private readonly int _majorVersion;
        private readonly string _rootFolderPath;

        public LocalExampleBrowser(string rootFolderPath, AppFilePaths appFilePaths, int majorVersion)
        {
            _majorVersion = majorVersion;
            _rootFolderPath = rootFolderPath;
            _appFilePaths = appFilePaths;
            // Reads the disk tree once at construction; later changes appear only after Refresh.
            Refresh();
        }

        /// <summary>
        /// Refers the root category from where the Examples are. The Categories are initialized already during Init.
        /// </summary>
        public ExampleCategory RootExampleCategory { get; private set; }


        private ExampleCategory GetCategoryFolderStructure(string exampleRelativePath)
        {
            var exampleCategory = new ExampleCategory(exampleRelativePath, _majorVersion);
            var folderPath = Path.Combine(_rootFolderPath, exampleRelativePath);
            var folderContent = GetFolderContent(folderPath);

            folderContent.FilterProjectFiles(_majorVersion);
            var foundSomeExample = folderContent.Files.Count > 0;

            // A folder holding project files becomes a leaf: its subfolders are not scanned as
            // categories.
            if (foundSomeExample)
            {
                exampleCategory.SetProjectFileNames(folderContent.Files, folderContent.FilesCTime);
            }
            else
            {
                var subCategories = GetSubcategories(exampleCategory.RelativePath, folderContent.Subfolders);
                if (subCategories.Length > 0) exampleCategory.Subcategories = subCategories;
            }

            return exampleCategory;
        }

        private ExamplesFolder GetFolderContent(string folderPath)
        {
            var content = new ExamplesFolder();
            try
            {
                var files = Directory.GetFiles(folderPath);
                var subFolders = Directory.GetDirectories(folderPath);


                // Only names are stored; full paths are rebuilt from _rootFolderPath and the
                // relative path when needed.
                foreach (var file in files) content.AddFile(Path.GetFileName(file), FileManager.GetFileCreationTime(file));
                foreach (var folder in subFolders) content.AddSubfolder(Path.GetFileName(folder));
            }
            catch (UnauthorizedAccessException)
            {
                // must supress it, otherwise if root folder can be deleted by someone
                // the folders will be continously opened
            }

            return content;
        }

        private ExampleCategory[] GetSubcategories(string parentRelativePath, IReadOnlyList<string> folders)
        {
            var categories = new List<ExampleCategory>();

            foreach (var folder in folders)
            {
                // Built with forward slashes; ExampleCategory converts them to backslashes.
                var folderRelPath = parentRelativePath + folder + "/";
                var category = GetCategoryFolderStructure(folderRelPath);
                category.Name = folder;

                if(category.HasAnyProjectFile) categories.Add(category);
            }

            return categories.ToArray();
        }


        /// <summary>
        /// Checks if the project file exists on disk. If it exists returns true.
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="projectFileName"></param>
        /// <returns></returns>
        public bool IsExampleDownloaded(string relativePath, string projectFileName)
        {
            var file = GetProjectFilePath(relativePath, projectFileName);

            return File.Exists(file);
        }

        /// <summary>
        /// Check if the selected project is open in a running GardaTo application, so the user can not open 
        /// the same project for modify twice. To do this compare the mpr file creation time with the file 
        /// modification time. If the fileModifiTime != fileCreationTime the project is already opened by GardaTo.
        /// </summary>
        public bool ExampleAlreadyOpened(string relativePath, string projectFileName)
        {
            var projectFilePath = GetProjectFilePath(relativePath, projectFileName);
            var fileCreationTime = GetFileCreationTime(projectFilePath);

            var fileModifiTime = GetFileModifiactionTime(projectFilePath);

            // Any difference between creation and modification time counts as open, so a failed
            // read that falls back to DateTime.Now will usually report open.
            var fileAlreadyOpened = DateTime.Compare(fileCreationTime, fileModifiTime) != 0;

            return fileAlreadyOpened;
        }

        private static DateTime GetFileCreationTime(string projectFilePath)
        {
            DateTime fileInfo;
            try
            {
                fileInfo = FileManager.GetFileCreationTime(projectFilePath);
            }
            catch (IOException e)
            {
                Log.Warn("GetFileCreationTime of " + projectFilePath+ " failed. " +e.Message);
                // Falls back to the current time instead of throwing, leaving the open check to
                // decide from the two fallbacks.
                fileInfo = DateTime.Now;
            }

            return fileInfo;
        }

        private static DateTime GetFileModifiactionTime(string projectFilePath)
        {
            DateTime fileInfo;
            try
            {
                fileInfo = FileManager.GetFileModificationTime(projectFilePath);
            }
            catch (IOException e)
            {
                Log.Warn("GetFileModificationTime of " + projectFilePath + " failed. " + e.Message);
                fileInfo = DateTime.Now;
            }

            return fileInfo;
        }

        private string GetProjectFilePath(string relativePath, string projectFileName)
        {
            return Path.Combine(_rootFolderPath, relativePath, projectFileName);
        }


        public string GetRtfDescription(string relativePath, string projectFileNameWithExt)
        {
            var rtfText = string.Empty;
            var projectFilePath = GetProjectFilePath(relativePath, projectFileNameWithExt);
            var projectFilePahts = new ProjectFilePaths(projectFilePath);
            
            // Returns an empty string when there are no notes on disk.
            if (File.Exists(projectFilePahts.NotesRtfFilePath))
                rtfText = File.ReadAllText(projectFilePahts.NotesRtfFilePath);

            return rtfText;
        }


        /// <inheritdoc />
        public void Refresh()
        {
            // Replaces the whole tree; earlier references to the old root keep the old snapshot.
            RootExampleCategory = GetCategoryFolderStructure("");
        }


        /// <summary>
        /// Returns the project file creation time. If file or the required example not found returns date time MinValue.
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectfileName"></param>
        /// <returns></returns>
        public DateTime GetExampleCreationTime(string categoryName, string categoryRelPath, string projectfileName)
        {
            // to avoid mixup the root folderpath must be specified
            var cat = RootExampleCategory.FindCategory(categoryName, categoryRelPath);
            if (cat != null) return cat.GetExampleCTime(projectfileName);
            return DateTime.MinValue;
        }

        /// <summary>
        /// Delete the mpr file and the project data directory. If there no more mpr files delete the image data dir, and if nothing left delete the category dir too.
        /// </summary>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectFileName"></param>
        public void DeleteExample(string categoryRelPath, string projectFileName)
        {
            var exampleProjPath = GetProjectFilePath(categoryRelPath, projectFileName);
            var projectFilePaths = new ProjectFilePaths(exampleProjPath);
            // The project file and its data folder go first so the counts below see the folder
            // without them.
            FileManager.DeleteFile(projectFilePaths.ProjectFilePath);
            FileManager.DeleteFolderIfExists(projectFilePaths.ProjectDataDirPath);

            // The shared image data folder is removed only when no project file is left in the
            // category.
            DeleteImageDataFolderIfCategoryEmpty(projectFilePaths.ProjectDirPath);
            DeleteCategoryFolderIfEmpty(projectFilePaths.ProjectDirPath);
        }

        private void DeleteCategoryFolderIfEmpty(string folderPath)
        {
            // Stops the upward walk at the root so the examples folder itself is never deleted;
            // the comparison is by exact string.
            if (folderPath == _rootFolderPath)
                return;


            // Removes each empty folder and walks up to its parent, e.g. A\B\C empties C, then B
            // if that becomes empty.
            if (!Directory.EnumerateFileSystemEntries(folderPath).Any())
            {
                FileManager.DeleteFolderIfExists(folderPath);

                var dir = Path.GetDirectoryName(folderPath);
                DeleteCategoryFolderIfEmpty(dir);
            }
        }

        private void DeleteImageDataFolderIfCategoryEmpty(string folderPath)
        {
            var extension = "mpr";
            var mprFiles = FileManager.GetFilesInDirectoryByExtension(folderPath, extension);

            if (mprFiles.Length == 0)
            {
                var dir = Path.Combine(folderPath, _appFilePaths.ExampleImageDataFolderName);

                FileManager.DeleteFolderIfExists(dir);
            }
        }

        /// <summary>
        /// Checks if the example images archive exists in the project data folder and is not empty. 
        /// </summary>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectFileName"></param>
        /// <returns></returns>
        public bool IsImageArchiveDownloaded(string categoryRelPath, string projectFileName)
        {
            var rootpath = Path.Combine(_rootFolderPath, categoryRelPath);
            var projeftDataDirName = ProjectFilePaths.GetProjectDataDirName(projectFileName);

            var path = Path.Combine(rootpath, projeftDataDirName, _appFilePaths.ExampleImagesArchiveName);
            // A zero-length archive counts as not downloaded.
            return File.Exists(path) && new FileInfo(path).Length > 0;
        }
    }
}
