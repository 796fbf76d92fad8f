using System;
using System.ComponentModel;
using System.Net;
using EvraRen.Domain.DataTypes;

namespace EvraRen.ExampleBrowser
{
    /// <inheritdoc />
    public class ExampleBrowserAggregator : IDisposable
    {
        /// <summary>
        /// Passed unchanged to both browsers so local and remote resolve the same folder and
        /// archive names.
        /// </summary>
        private readonly AppFilePaths _appFilePaths;
        private readonly int _versionMajor;
        private LocalExampleBrowser _localBrowser;

        private RemoteExampleBrowser _remoteBrowser;

        /// <summary>
        /// Represents Category object structure what is read from remote location
        /// </summary>
        public ExampleCategory RootExampleCategory { get; private set; }

        /// <inheritdoc />
        public ExampleBrowserAggregator(int versionMajor, AppFilePaths appFilePaths)
        {
            _versionMajor = versionMajor;
            _appFilePaths = appFilePaths;
        }
        /// <inheritdoc />
        public void Dispose()
        {
            ReleaseRemoteBrowser();
            _localBrowser = null;
        }

        /// <summary>
        /// Initializes the Remote and local example browsers and reads the folder structure.
        /// In case of exception: ExampleRemoteBrowserException/<see cref="ExampleRemoteBrowserException" /> and
        /// ExampleLocalBrowserException/<seealso cref="ExampleLocalBrowserException" /> it will contain
        /// the reason
        /// </summary>
        /// <param name="remoteUri">Uri of the remote example folder for example: http://x.x.x.x/examples/</param>
        /// <param name="localExampleFolder">Local example folder on client till which will download the examples</param>
        public void Initialize(Uri remoteUri, string localExampleFolder)
        {
            // The local browser is built first so a remote failure still leaves local browsing
            // available.
            try
            {
                InitializeLocalBrowser(localExampleFolder);

                // A null uri means local-only mode; the remote browser stays null and every
                // remote-dependent call falls back.
                if (remoteUri != null) InitializeRemoteBrowser(remoteUri);
            }
            finally
            {
                // Runs even when initialization throws, so RootExampleCategory reflects whichever
                // browser did come up.
                UpdateRootExampleCategory();
            }
        }

        private void InitializeRemoteBrowser(Uri remoteUri)
        {
            try
            {
                // The constructor reads the remote folder structure, so network errors surface
                // here and are wrapped.
                _remoteBrowser = new RemoteExampleBrowser(remoteUri, _appFilePaths, _versionMajor);
                _remoteBrowser.DownloadFileStarting += RemoteBrowser_DownloadFileStarting;
                _remoteBrowser.DownloadAllFilesFinished += RemoteBrowser_DownloadAllFilesFinished;
                _remoteBrowser.DownloadFileFinished += RemoteBrowser_DownloadFileFinished;
                _remoteBrowser.DownloadProgressChanged += RemoteBrowser_DownloadProgressChanged;
            }
            catch (Exception e)
            {
                // Cleared so CheckRemoteBrowserReadyState reports false after a failed remote
                // start.
                _remoteBrowser = null;
                throw new ExampleRemoteBrowserException(e.Message, e);
            }
        }


        private void InitializeLocalBrowser(string localExampleFolder)
        {
            try
            {
                _localBrowser = new LocalExampleBrowser(localExampleFolder, _appFilePaths, _versionMajor);
            }
            catch (Exception e)
            {
                // Cleared so the local queries return false or empty instead of touching a
                // half-built browser.
                _localBrowser = null;
                throw new ExampleLocalBrowserException(e.Message, e);
            }
        }

        private void UpdateRootExampleCategory()
        {
            // The remote tree wins when present; the local tree is used only without a remote
            // browser.
            if (_remoteBrowser != null)
            {
                RootExampleCategory = _remoteBrowser.RootExampleCategory;
            }
            else if (_localBrowser != null)
            {
                RootExampleCategory = _localBrowser.RootExampleCategory;
            }
        }


        /// <summary>
        /// Returns  true if remote browser is ready to download examples
        /// </summary>
        /// <returns></returns>
        public bool CheckRemoteBrowserReadyState()
        {
            return _remoteBrowser != null;
        }

        /// <summary>
        /// This folder contains the notes.rtf file of the example. May try to downalod it from remote.
        /// In case of any error returns empty string.
        /// </summary>
        /// <param name="relPath"></param>
        /// <param name="projectFileNameWithExt"></param>
        /// <returns></returns>
        public string GetRtfDescription(string relPath, string projectFileNameWithExt)
        {
            string rtfText = string.Empty;

            // A downloaded example always reads its notes from disk; the remote copy is fetched
            // only when the example is not local.
            if (IsExampleDownloaded(relPath, projectFileNameWithExt))
                rtfText = _localBrowser.GetRtfDescription(relPath, projectFileNameWithExt);
            else if (_remoteBrowser != null) rtfText = _remoteBrowser.GetRtfDescription(relPath, projectFileNameWithExt);

            return rtfText;
        }


        /// <summary>
        /// Checks if the choosen example exists in the example browser. Return false in case of any errors.
        /// </summary>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectFileNameExt"></param>
        /// <returns></returns>
        public bool CheckIfExampleExists(string categoryRelPath, string projectFileNameExt)
        {
            if (_remoteBrowser != null) return _remoteBrowser.CheckIfExampleExists(categoryRelPath, projectFileNameExt);

            return false;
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
        public void DownloadExampleFromCategory(ExampleCategory category, string projectFileName, string localExamplePath)
        {
            if (_remoteBrowser != null)
            {
                // An example counts as current when either timestamp is unknown, so only a known
                // mismatch forces the image archive download.
                var isUpToDate = IsExampleUpToDate(category.Name, category.RelativePath, projectFileName);
                var forceDownload = !isUpToDate;
                _remoteBrowser.DownloadExampleFromCategory(category, projectFileName, localExamplePath, forceDownload);
            }
        }

        /// <summary>
        /// Cancels an asynchronous operation.
        /// </summary>
        public void CancelDownloading()
        {
            if (_remoteBrowser != null)
                _remoteBrowser.CancelDownloading();
        }

        /// <summary>
        /// The locally downloaded examples are checked on disk. If a new change appear the UI is updated.
        /// </summary>
        public void RefreshLocalBrowser()
        {
            if (_localBrowser != null)
            {
                _localBrowser.Refresh();
                // Needed because the root may still point at the old local tree when no remote
                // browser exists.
                UpdateRootExampleCategory();
            }
        }

        /// <summary>
        /// Release the remote browsers resources. Example browser will be LocalBrowser only.
        /// </summary>
        public void ReleaseRemoteBrowser()
        {
            if (_remoteBrowser != null)
            {
                _remoteBrowser.Dispose();
                _remoteBrowser = null;
            }
        }

        /// <summary>
        /// True if the selected example is downloaded on the client.
        /// </summary>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectFileName"></param>
        /// <returns></returns>
        public bool IsExampleDownloaded(string categoryRelPath, string projectFileName)
        {
            if (_localBrowser != null) return _localBrowser.IsExampleDownloaded(categoryRelPath, projectFileName);

            return false;
        }



        /// <summary>
        /// Checks, that the example is open in GardaTo. Open project is to guarante that only one GardaTo can open
        /// the selected example.
        /// </summary>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectFileName"></param>
        /// <returns></returns>
        public bool ExampleAlreadyOpened(string categoryRelPath, string projectFileName)
        {
            if (_localBrowser != null) return _localBrowser.ExampleAlreadyOpened(categoryRelPath, projectFileName);
            return false;
        }


        /// <summary>
        /// Gets local and remote file timestamp and compares it.
        /// </summary>
        /// <param name="categoryName"></param>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectfileName"></param>
        /// <returns></returns>
        public bool IsExampleUpToDate(string categoryName, string categoryRelPath, string projectfileName)
        {
            // This also keeps _localBrowser from being dereferenced here without a remote browser;
            // it assumes the local browser exists whenever the remote one does.
            if (_remoteBrowser == null)// in ExampleBrowser mode we always set the date to True
                return true;

            var localCTime = _localBrowser.GetExampleCreationTime(categoryName, categoryRelPath, projectfileName);
            var remoteCTime = _remoteBrowser.GetExampleCreationTime(categoryName, categoryRelPath, projectfileName);

            // MinValue means the example was not found locally, which counts as current so no
            // forced download starts.
            if (localCTime == DateTime.MinValue)
                return true; // possible error condition

            if (remoteCTime == DateTime.MinValue)
                return true;

            // Exact equality: any difference, including a newer local copy, reports the example as
            // outdated.
            var datesAreTheEqual = DateTime.Compare(localCTime, remoteCTime) == 0;

            return datesAreTheEqual;
        }


        /// <summary>
        /// Delete example and the project data folder. If the image data folder does not contain any more mpr 
        /// file it will be deleted.
        /// </summary>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectFileName"></param>
        public void DeleteLocalExample(string categoryRelPath, string projectFileName)
        {
            _localBrowser?.DeleteExample(categoryRelPath, projectFileName);
        }

        /// <summary>
        /// Check if the images archive is downloaded to the client.
        /// </summary>
        /// <param name="categoryRelPath"></param>
        /// <param name="projectFileName"></param>
        /// <returns></returns>
        public bool IsImagesArchiveDownloaded(string categoryRelPath, string projectFileName)
        {
            // Short-circuit keeps a missing local browser from being dereferenced.
            return _localBrowser != null && _localBrowser.IsImageArchiveDownloaded(categoryRelPath, projectFileName);
        }


        /// <summary>
        /// The four relay handlers forward the remote browser as sender, so subscribers never see
        /// the downloader itself.
        /// </summary>
        private void RemoteBrowser_DownloadAllFilesFinished(object sender, QueueDownloadedEventArgs e)
        {
            DownloadAllFilesFinished?.Invoke(sender, e);
        }

        private void RemoteBrowser_DownloadFileStarting(object sender, DownloadFileStartingEventArgs e)
        {
            DownloadFileStarting?.Invoke(sender, e);
        }

        private void RemoteBrowser_DownloadFileFinished(object sender, DownloadFileFinishedEventArgs e)
        {
            DownloadFileFinished?.Invoke(sender, e);
        }

        private void RemoteBrowser_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            DownloadProgressChanged?.Invoke(sender, e);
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
