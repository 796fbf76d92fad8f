/*
 * Builds a tree of example categories by crawling folder listings on a web server, and downloads
 * files one at a time through a single WebClient. Category discovery is synchronous: each listing
 * is fetched, reduced to the project files for the major version, and searched for subfolders only
 * when it has no such files. Downloads are queued first, then DequeueAndDownloadFileAsync starts
 * one. The completion handler sets the file's timestamps and starts the next, so the queue drains
 * as a chain until it is empty or a download is cancelled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Text;
using EvraRen.Utilities;
using System.Reflection;
using System.Linq;
using System.IO;

namespace EvraRen.ExampleBrowser
{
	internal class WebDownloader : IDisposable
	{
		public WebDownloader(Uri rootUri, int majorVersion)
		{
			_rootUri = rootUri;
			_majorVersion = majorVersion;
			_webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
			_webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
		}

		public int RemainingFilesToDownload => _downloadQueue.Count;

		#region Destructors

		public void Dispose()
		{
			if (_webClient != null)
			{
				_webClient.DownloadFileCompleted -= WebClient_DownloadFileCompleted;
				_webClient.DownloadProgressChanged -= WebClient_DownloadProgressChanged;
				_webClient.Dispose();
			}
		}

		#endregion Destructors


		#region Category

		public ExampleCategory GetCategoryFolderStructure(string exampleRelativePath)
		{
			var category = new ExampleCategory(exampleRelativePath, _majorVersion);
			// The leading slash is trimmed so the relative path is appended to the root URI's
			// path; a leading slash would make it replace that path instead.
			var html = WebHelper.GetResponse(new Uri(_rootUri, exampleRelativePath.TrimStart(new []{'/'})));
			var folder = new ExamplesFolder(WebHelper.GetFolderContent(html));
			folder.FilterProjectFiles(_majorVersion);

			// A folder holding matching project files is treated as a leaf, so its subfolders are
			// never crawled.
			var hasProjectFiles = folder.Files.Count > 0;
			if (hasProjectFiles)
			{
				category.SetProjectFileNames(folder.Files, folder.FilesCTime);
			}
			else
			{
				var subcategories = GetSubcategories(category.RelativePath, folder.Subfolders);
				// An empty result leaves Subcategories unset rather than assigning an empty array.
				if (subcategories.Length > 0) category.Subcategories = subcategories;
			}

			return category;
		}

		private ExampleCategory[] GetSubcategories(string parentFolderRelPath, IReadOnlyList<string> folders)
		{
			var subcategories = new List<ExampleCategory>();
			foreach (var folderName in folders)
			{
				// The parent path is expected to end with a slash, e.g. "examples/" plus "Lines"
				// gives "examples/Lines/".
				var folderRelativePath = parentFolderRelPath + folderName + "/";
				var category = GetCategoryFolderStructure(folderRelativePath);
				category.Name = folderName;

				// Only subcategories reporting HasAnyProjectFile are kept.
				if (category.HasAnyProjectFile)
					subcategories.Add(category);
			}
			return subcategories.ToArray();
		}

		#endregion Category


		#region Download

		public event EventHandler<DownloadProgressChangedEventArgs> DownloadProgressChanged;

		public event EventHandler<DownloadFileStartingEventArgs> DownloadFileStarting;

		public event EventHandler DownloadFileFinished;

		public event EventHandler<QueueDownloadedEventArgs> DownloadAllFilesInQueueFinished;

		internal void AddFileToQueue(string fileUrl, string localFile, DateTime creationTime)
		{
			var item = new QueueItem()
			{
				FileUrl = fileUrl,
				LocalFilePath = localFile,
				CreationTime = creationTime
			};
			_downloadQueue.Enqueue(item);
		}

		public bool IsFileInQueue(string localFilePath)
		{
			// Linear scan with exact, case-sensitive path comparison.
			return _downloadQueue.Any(item => item.LocalFilePath == localFilePath);
		}

		/// <summary>
		/// Recurses through subfolders, creating each local folder before queueing its files. File
		/// URLs are formed by appending the name to folderUrl, so folderUrl must end with a slash.
		/// </summary>
		internal void AddFolderToQueue(string folderUrl, string localFolder)
		{
			var html = WebHelper.GetResponse(new Uri(folderUrl));
			var folder = new ExamplesFolder(WebHelper.GetFolderContent(html));
			FileManager.CreateFolderIfNotExists(localFolder);

			for (int i = 0; i < folder.Files.Count; i++)
			{
				string fileName = folder.Files[i];
				// Files and FilesCTime are read as parallel lists sharing the same index.
				DateTime fileCreationTime = folder.FilesCTime[i];

				var localFile = Path.Combine(localFolder, fileName);
				// Rejects names such as "../x" whose full path resolves outside localFolder.
				if (!IsInsideFolder(localFolder, localFile))
				{
					Log.Warn("[WebDownloader] Skipping file outside target folder: " + fileName);
					continue;
				}

				AddFileToQueue(folderUrl + fileName, localFile, fileCreationTime);
			}

			foreach (string subfolderName in folder.Subfolders)
			{
				var localSubfolder = Path.Combine(localFolder, subfolderName);
				if (!IsInsideFolder(localFolder, localSubfolder))
				{
					Log.Warn("[WebDownloader] Skipping folder outside target folder: " + subfolderName);
					continue;
				}

				AddFolderToQueue(folderUrl + subfolderName + "/", localSubfolder);
			}

		}

		internal void DequeueAndDownloadFileAsync()
		{
			// An empty queue returns without raising any event, including the queue-finished one.
			if (_downloadQueue.Count == 0)
			{
				return;
			}
			var item = _downloadQueue.Dequeue();
			var uri = new Uri(item.FileUrl);
			var fileName = Path.GetFileName(item.LocalFilePath);
			DownloadFileStarting?.Invoke(this, new DownloadFileStartingEventArgs(fileName));

			// The queue item is passed as user state so the completion handler can restore its
			// creation time.
			_webClient.DownloadFileAsync(uri, item.LocalFilePath, item);
		}

		internal string DownloadTextFile(Uri fileUri)
		{
			var data = _webClient.DownloadData(fileUri);
			// Bytes outside the ASCII range decode to '?'.
			return Encoding.ASCII.GetString(data);
		}

		internal void CancelDownloading()
		{
			// The queue is cleared first so the cancelled completion does not find a next file to
			// start.
			_downloadQueue.Clear();
			_webClient.CancelAsync();
		}

		#endregion Download


		#region Private

		private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
		{
			DownloadProgressChanged?.Invoke(this, e);
		}

		private void WebClient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
		{
			// Raised for every completion, whether it succeeded, failed or was cancelled.
			DownloadFileFinished?.Invoke(this, EventArgs.Empty);

			if (e.Cancelled == false)
			{ 
				// CreationTime, LastWriteTime, and LastAccessTime don't have to be the same!
				var item = e.UserState as QueueItem;
				if (item != null) TouchFile(item.LocalFilePath, item.CreationTime);

				//download next file from queue
				if (_downloadQueue.Count > 0)
				{
					DequeueAndDownloadFileAsync();
					return;
				}
			}

			// Reached only when the chain ends: the queue is empty or the download was cancelled.
			if (e.Error != null) Log.Error("[WebDownloader] Download file failed!", e.Error);

			DownloadAllFilesInQueueFinished?.Invoke(this, new QueueDownloadedEventArgs(e.Cancelled));
		}

		private static bool IsInsideFolder(string folder, string path)
		{
			// A trailing separator is appended so "C:\a" does not match "C:\ab\file". The
			// comparison ignores case.
			var baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
				.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var full = Path.GetFullPath(path);
			return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
		}

		private void TouchFile(string localFilePath, DateTime newDateTime)
		{
			if (File.Exists(localFilePath))
			{
				var fileInfo = new FileInfo(localFilePath);
				try
				{
					// A chained assignment that gives all three timestamps the same value.
					fileInfo.CreationTime = fileInfo.LastWriteTime = fileInfo.LastAccessTime = newDateTime;
				}
				catch (Exception ex)
				{
					Log.Warn("Touch file failed! " + ex.Message);
				}
			}
		}

		private readonly int _majorVersion;
		private readonly Uri _rootUri;
		/// <summary>
		/// Shared by the queueing methods and the completion handler, which dequeues from it.
		/// </summary>
		private readonly Queue<QueueItem> _downloadQueue = new Queue<QueueItem>();

		private readonly WebClient _webClient = new WebClient();
		#endregion Private
	}
}
