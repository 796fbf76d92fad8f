using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using EvraRen.Domain.DataTypes;
using EvraRen.Utilities;

namespace EvraRen.ExampleBrowser
{
    /// <inheritdoc />
    public class RemoteExampleBrowser : IDisposable

    {
        /// <summary>
        /// Marker added to project file names for a major version, e.g. "_v7".
        /// </summary>
        internal const string ProjectFileVersionFormat = "_v{0}";

        private readonly AppFilePaths _appFilePaths;

        private readonly WebDownloader _downloader;
        private readonly Uri _rootUri;
        private readonly RtfFileCache _rtfFileCache;
        private int _totalFilesToDownload;


        /// <param name="uri">
        /// Example 1:<br/>
        /// http://x.x.x.x/[examples folder name]/  <br/>
        /// where x.x.x.x may contains reserved for the Web server folders like this:
        /// http://x.x.x.x/[application folder name]/[examples folder name]/   <br/>
        /// </param>
        /// <param name="appFilePaths">Holds the download folder information used by the application</param>
        /// <param name="majorVersion">
        /// The major version number of the kit in use.
        /// This information is used to determine which examples of the browser shall be shown.
        /// </param>
        public RemoteExampleBrowser(Uri uri, AppFilePaths appFilePaths, int majorVersion)
        {
            // A base Uri without a trailing slash would drop its last segment when relative URIs
            // are combined against it.
            if (uri.OriginalString.EndsWith("/") == false)
            {
                uri = new Uri(uri.OriginalString.TrimEnd('/') + "/");
            }

            _rootUri = uri;
            _rtfFileCache = new RtfFileCache();
            _downloader = new WebDownloader(uri, majorVersion);
            _appFilePaths = appFilePaths;

            _downloader.DownloadProgressChanged += Downloader_DownloadProgressChanged;
            _downloader.DownloadFileStarting += Downloader_DownloadFileStarting;
            _downloader.DownloadFileFinished += Downloader_DownloadFileFinished;
            _downloader.DownloadAllFilesInQueueFinished += Downloader_DownloadAllFilesInQueueFinished;

            // don't take in a count  the files on root level.
            RootExampleCategory = _downloader.GetCategoryFolderStructure("");
        }


        /// <summary>
        /// Represents Category object structure what is read from remote location
        /// </summary>
        public ExampleCategory RootExampleCategory { get; }


        /// <inheritdoc />
        public void Dispose()
        {
            // Unsubscribes before disposing so no late downloader event reaches this browser.
            _downloader.DownloadFileFinished -= Downloader_DownloadFileFinished;
            _downloader.DownloadFileStarting -= Downloader_DownloadFileStarting;
            _downloader.DownloadAllFilesInQueueFinished -= Downloader_DownloadAllFilesInQueueFinished;
            _downloader.DownloadProgressChanged -= Downloader_DownloadProgressChanged;

            _downloader.Dispose();
        }

        /// <summary>
        /// Check if the given example exists in the root example category.
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="exampleFileName"></param>
        /// <returns></returns>
        public bool CheckIfExampleExists(string relativePath, string exampleFileName)
        {
            return RootExampleCategory.CheckIfExamplePathExists(relativePath, exampleFileName);
        }


        /// <summary>
        /// Creates the project folder and download all files from the specified category. It downloads the project file,
        /// the images.
        /// Download is done using Async call and download progress notification can be subscribed.
        /// The connection check must be done at application level.
        /// </summary>
        /// <param name="category"></param>
        /// <param name="projectFileName"></param>
        /// <param name="localExamplePath"></param>
        /// <param name="downloadImageData"></param>
        public void DownloadExampleFromCategory(ExampleCategory category, string projectFileName, string localExamplePath, bool downloadImageData)
        {
            var exampleProjectFolder = Path.Combine(localExamplePath, projectFileName);
            var projectFilePaths = new ProjectFilePaths(exampleProjectFolder);

            FileManager.CreateFolderIfNotExists(projectFilePaths.ProjectDirPath);


            // RelativePath uses backslashes; Uri parsing treats them as path separators when
            // combining.
            var categoryFolderUri = new Uri(_rootUri, category.RelativePath);
            var projectFileUri = new Uri(categoryFolderUri, projectFileName);
            // The trailing slash makes the data folder a base for combining the archive name
            // below.
            var projectDataFolderUri = new Uri(categoryFolderUri, projectFilePaths.ProjectDataDirName + "/");
            var timeStamp = GetExampleCreationTime(category.Name, category.RelativePath, projectFileName);


            _downloader.AddFileToQueue(projectFileUri.AbsoluteUri, projectFilePaths.ProjectFilePath, timeStamp);
            _downloader.AddFolderToQueue(projectDataFolderUri.AbsoluteUri, projectFilePaths.ProjectDataDirPath);
            // Set by the aggregator only when the example is outdated, so the image archive is
            // downloaded only then.
            if (downloadImageData)
            {
                var localImagesArchivePath = Path.Combine(projectFilePaths.ProjectDataDirPath, _appFilePaths.ExampleImagesArchiveName);





                var remoteImagesArchiveUri = new Uri(projectDataFolderUri, _appFilePaths.ExampleImagesArchiveName);
                // Skips the archive when it is already queued so it is not downloaded twice.
                if (_downloader.IsFileInQueue(localImagesArchivePath) == false)
                {
                    _downloader.AddFileToQueue(remoteImagesArchiveUri.AbsoluteUri, localImagesArchivePath, timeStamp);
                }
            }

            // Snapshot of the queue size taken before downloading starts; the finished counts are
            // measured against it.
            _totalFilesToDownload = _downloader.RemainingFilesToDownload;
            _downloader.DequeueAndDownloadFileAsync();
        }

        /// <summary>
        /// Download the notes.rtf file of the example. Use cache if there is a match in cache list.
        /// Returns string.empty if there is no file.
        /// </summary>
        /// <param name="relativePath"></param>
        /// <param name="projectFileNameWithExt"></param>
        /// <returns></returns>
        public string GetRtfDescription(string relativePath, string projectFileNameWithExt)
        {
            var rtfText = string.Empty;
            var projectFileNameNoExt = Path.GetFileNameWithoutExtension(projectFileNameWithExt);
            var notesRtfRelativePath = ProjectFilePaths.GetProjectDataDirName(projectFileNameNoExt);
            var categoryRelativeUri = new Uri(_rootUri, relativePath);
            var projectFilePath = new Uri(categoryRelativeUri, notesRtfRelativePath + "/notes.rtf");
            // Cached by absolute path, including failures, so a missing notes file is requested
            // only once per browser.
            if (!_rtfFileCache.Contains(projectFilePath.AbsolutePath))
            {
                try
                {
                    rtfText = _downloader.DownloadTextFile(projectFilePath);
                }
                catch (WebException)
                {
                }

                _rtfFileCache.AddToCache(projectFilePath.AbsolutePath, rtfText);
            }
            else
            {
                rtfText = _rtfFileCache.Get(projectFilePath.AbsolutePath);
            }

            return rtfText;
        }

        /// <summary>
        /// Cancels an asynchronous operation.
        /// </summary>
        public void CancelDownloading()
        {
            _downloader.CancelDownloading();
        }


        private void Downloader_DownloadAllFilesInQueueFinished(object sender, QueueDownloadedEventArgs e)
        {
            DownloadAllFilesFinished?.Invoke(this, e);
        }

        private void Downloader_DownloadFileStarting(object sender, DownloadFileStartingEventArgs e)
        {
            DownloadFileStarting?.Invoke(this, e);
        }

        private void Downloader_DownloadFileFinished(object sender, EventArgs e)
        {
            // Worked example: 3 queued, 1 remaining gives 2 downloaded.
            var downlodedFilesCount = _totalFilesToDownload - _downloader.RemainingFilesToDownload;
            var args = new DownloadFileFinishedEventArgs(_totalFilesToDownload, downlodedFilesCount);
            DownloadFileFinished?.Invoke(this, args);
        }

        private void Downloader_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DownloadProgressChanged?.Invoke(this, e);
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
        /// Event is raised when the progress of the asynchronous download operation has been changed.
        /// </summary>
        public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

        /// <summary>
        /// Event is raised when download file is starting.
        /// </summary>
        public event EventHandler<DownloadFileStartingEventArgs> DownloadFileStarting;

        /// <summary>
        /// Event is raised when download file is finished.
        /// </summary>
        public event EventHandler<DownloadFileFinishedEventArgs> DownloadFileFinished;

        /// <summary>
        /// Event is raised when download queue is finished.
        /// </summary>
        public event EventHandler<QueueDownloadedEventArgs> DownloadAllFilesFinished;
    }
}
