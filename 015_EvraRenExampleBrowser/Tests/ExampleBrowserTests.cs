using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using NUnit.Framework;

namespace EvraRen.ExampleBrowser.Tests
{
    [TestFixture]
    public class ExampleBrowserTests
    {
        private const int VersionMajor = 7;
        private const string Category = "Measure\\Protein\\";
        private static readonly DateTime ServerDate = new DateTime(2024, 1, 31, 12, 0, 0);

        private string _folder;
        private string _remoteFolder;
        private string _localFolder;
        private ExamplesServer _server;
        private AppFilePaths _appFilePaths;
        private ExampleBrowserAggregator _browser;
        private List<string> _started;
        private TaskCompletionSource<QueueDownloadedEventArgs> _finished;

        [OneTimeSetUp]
        public void StartRegistration()
        {
            RegistrationManager.CreateInstance(new FixedVersion());
        }

        [OneTimeTearDown]
        public void StopRegistration()
        {
            RegistrationManager.DisposeInstance();
        }

        /// <summary>
        /// The server's examples: two of version 7 and one of version 6 in Measure/Protein (the first with its notes
        /// and image archive), and folders without a project file of version 7.
        /// </summary>
        [SetUp]
        public void ServeExamples()
        {
            _folder = Path.Combine(Path.GetTempPath(), "ExampleBrowserTests_" + Guid.NewGuid().ToString("N"));
            _remoteFolder = Path.Combine(_folder, "remote");
            _localFolder = Path.Combine(_folder, "local");
            string protein = Path.Combine(_remoteFolder, "Measure", "Protein");
            Write(Path.Combine(protein, "Go_v7.mpr"), new byte[] { 1, 2, 3 });
            Write(Path.Combine(protein, "Go_v6.mpr"), new byte[] { 6 });
            Write(Path.Combine(protein, "Slow_v7.mpr"), new byte[] { 4 });
            Write(Path.Combine(protein, "Data_Go_v7", "notes.rtf"), new byte[] { (byte)'{', (byte)'G', (byte)'}' });
            Write(Path.Combine(protein, "Data_Go_v7", "image_data.zip"), Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray());
            Write(Path.Combine(_remoteFolder, "Old", "Go_v6.mpr"), new byte[] { 6 });
            Write(Path.Combine(_remoteFolder, "Empty", "readme.txt"), new byte[] { 0 });
            Directory.CreateDirectory(_localFolder);

            _server = new ExamplesServer(_remoteFolder);
            // The application's paths, named after the licensed product as the program makes them.
            _appFilePaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            _browser = Browse(_server.Uri);
        }

        [TearDown]
        public void StopServer()
        {
            _browser.Dispose();
            _server.Dispose();
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Job: the remote examples are listed by category from the server's folder listings; only project files of
        /// this major version count, shown without their "_v7" marker, and categories without any are left out. An
        /// unreachable server is reported while the local examples stay browsable.
        /// </summary>
        [Test]
        public void ListsRemoteExamplesByCategory()
        {
            Assert.IsTrue(_browser.CheckRemoteBrowserReadyState());
            ExampleCategory measure = _browser.RootExampleCategory.Subcategories.Single();
            Assert.That(measure.Name, Is.EqualTo("Measure"));
            ExampleCategory protein = measure.Subcategories.Single();
            Assert.That(protein.Name, Is.EqualTo("Protein"));
            Assert.That(protein.RelativePath, Is.EqualTo(Category));
            Assert.That(protein.ProjectFileNamesExt, Is.EqualTo(new[] { "Go_v7.mpr", "Slow_v7.mpr" }));
            Assert.That(protein.GetExampleName(0), Is.EqualTo("Go"));
            Assert.That(protein.GetExampleCTime("Go_v7.mpr"), Is.EqualTo(ServerDate));
            Assert.IsTrue(_browser.CheckIfExampleExists(Category, "Slow_v7.mpr"));
            Assert.IsFalse(_browser.CheckIfExampleExists(Category, "Go_v6.mpr"));

            var offline = new ExampleBrowserAggregator(VersionMajor, _appFilePaths);
            var unreachable = new Uri($"http://127.0.0.1:{ExamplesServer.FreePort()}/examples/");
            Assert.Throws<ExampleRemoteBrowserException>(() => offline.Initialize(unreachable, _localFolder));
            Assert.IsFalse(offline.CheckRemoteBrowserReadyState());
            Assert.IsNotNull(offline.RootExampleCategory);
        }

        /// <summary>
        /// Job: downloading an example fetches its project file and its data folder with the image archive, one file
        /// after the other with progress events, and dates each file as the server does.
        /// </summary>
        [Test]
        public void DownloadsAnExampleWithProgress()
        {
            DownloadFileFinishedEventArgs lastFinished = null;
            int progressEvents = 0;
            _browser.DownloadFileFinished += (sender, e) => lastFinished = e;
            _browser.DownloadProgressChanged += (sender, e) => progressEvents++;

            Assert.IsFalse(Download().Cancelled);

            Assert.That(_started, Is.EqualTo(new[] { "Go_v7.mpr", "image_data.zip", "notes.rtf" }));
            Assert.That(lastFinished.TotalToDownloadFile, Is.EqualTo(3));
            Assert.That(lastFinished.DownloadedFileCount, Is.EqualTo(3));
            Assert.That(progressEvents, Is.GreaterThan(0));
            Assert.IsTrue(_browser.IsExampleDownloaded(Category, "Go_v7.mpr"));
            Assert.IsTrue(_browser.IsImagesArchiveDownloaded(Category, "Go_v7"));
            string localData = Path.Combine(_localFolder, "Measure", "Protein", "Data_Go_v7");
            Assert.That(File.ReadAllBytes(Path.Combine(localData, "image_data.zip")),
                Is.EqualTo(File.ReadAllBytes(Path.Combine(_remoteFolder, "Measure", "Protein", "Data_Go_v7", "image_data.zip"))));
            Assert.That(File.GetLastWriteTime(Path.Combine(localData, "notes.rtf")), Is.EqualTo(ServerDate));
        }

        /// <summary>
        /// Job: a download cancelled while a file is on its way ends the queue as cancelled and fetches no more files.
        /// </summary>
        [Test]
        public void CancelsADownload()
        {
            _server.Hold("image_data.zip");
            Task<QueueDownloadedEventArgs> finished = StartDownload();
            Assert.IsTrue(_server.HeldFileRequested.Wait(10000), "the archive was not asked for");

            _browser.CancelDownloading();

            Assert.IsTrue(finished.Wait(10000), "the download did not end");
            Assert.IsTrue(finished.Result.Cancelled);
            _server.Release();
            Assert.That(_started, Is.EqualTo(new[] { "Go_v7.mpr", "image_data.zip" }));
            Assert.IsFalse(_browser.IsImagesArchiveDownloaded(Category, "Go_v7"));
        }

        /// <summary>
        /// Job: the local state of an example: downloaded and up to date with the server, listed by the local browser;
        /// out of date once the server has a newer one; already opened once its project file was written after it was
        /// downloaded; deleting it takes its files and the emptied category folders away.
        /// </summary>
        [Test]
        public void KeepsTheLocalStateOfAnExample()
        {
            Download();
            Assert.IsTrue(_browser.IsExampleDownloaded(Category, "Go_v7.mpr"));
            Assert.IsTrue(_browser.IsExampleUpToDate("Protein", Category, "Go_v7.mpr"));
            Assert.IsFalse(_browser.ExampleAlreadyOpened(Category, "Go_v7.mpr"));
            var local = Browse(null);
            Assert.That(local.RootExampleCategory.Subcategories.Single().Subcategories.Single().ProjectFileNamesExt,
                Is.EqualTo(new[] { "Go_v7.mpr" }));

            File.SetLastWriteTime(Path.Combine(_remoteFolder, "Measure", "Protein", "Go_v7.mpr"), ServerDate.AddDays(1));
            Assert.IsFalse(Browse(_server.Uri).IsExampleUpToDate("Protein", Category, "Go_v7.mpr"));

            // Linux keeps no creation time (Mono gives the older of the change and write times), so the write time is
            // set after the present for the project file to tell its writing from its download.
            string project = Path.Combine(_localFolder, "Measure", "Protein", "Go_v7.mpr");
            File.SetLastWriteTime(project, DateTime.Now.AddHours(1));
            Assert.IsTrue(_browser.ExampleAlreadyOpened(Category, "Go_v7.mpr"));

            _browser.DeleteLocalExample(Category, "Go_v7.mpr");
            Assert.IsFalse(_browser.IsExampleDownloaded(Category, "Go_v7.mpr"));
            Assert.IsFalse(Directory.Exists(Path.Combine(_localFolder, "Measure")));
            Assert.IsTrue(Directory.Exists(_localFolder));
        }

        /// <summary>
        /// Job: the RTF description of an example comes from the server, once for each example (a missing one as
        /// empty), from the cache after that; a downloaded example reads its own notes.
        /// </summary>
        [Test]
        public void ReadsTheRtfDescriptionThroughTheCache()
        {
            Assert.That(_browser.GetRtfDescription(Category, "Go_v7.mpr"), Is.EqualTo("{G}"));
            File.WriteAllText(Path.Combine(_remoteFolder, "Measure", "Protein", "Data_Go_v7", "notes.rtf"), "{H}");
            Assert.That(_browser.GetRtfDescription(Category, "Go_v7.mpr"), Is.EqualTo("{G}"));
            Assert.That(_server.Requests("Measure/Protein/Data_Go_v7/notes.rtf"), Is.EqualTo(1));

            Assert.That(_browser.GetRtfDescription(Category, "Slow_v7.mpr"), Is.Empty);
            Assert.That(_browser.GetRtfDescription(Category, "Slow_v7.mpr"), Is.Empty);
            Assert.That(_server.Requests("Measure/Protein/Data_Slow_v7/notes.rtf"), Is.EqualTo(1));

            Download();
            Assert.That(_browser.GetRtfDescription(Category, "Go_v7.mpr"), Is.EqualTo("{H}"));
        }

        private ExampleBrowserAggregator Browse(Uri remoteUri)
        {
            var browser = new ExampleBrowserAggregator(VersionMajor, _appFilePaths);
            browser.Initialize(remoteUri, _localFolder);
            return browser;
        }

        private Task<QueueDownloadedEventArgs> StartDownload()
        {
            _started = new List<string>();
            _finished = new TaskCompletionSource<QueueDownloadedEventArgs>();
            _browser.DownloadFileStarting += (sender, e) => _started.Add(e.FileName);
            _browser.DownloadAllFilesFinished += (sender, e) => _finished.TrySetResult(e);
            ExampleCategory protein = _browser.RootExampleCategory.Subcategories[0].Subcategories[0];
            // The example goes to its category's folder under the local examples folder, as the browser dialog asks.
            _browser.DownloadExampleFromCategory(protein, "Go_v7.mpr", Path.Combine(_localFolder, protein.RelativePath));
            return _finished.Task;
        }

        private QueueDownloadedEventArgs Download()
        {
            Task<QueueDownloadedEventArgs> finished = StartDownload();
            Assert.IsTrue(finished.Wait(10000), "the download did not end");
            return finished.Result;
        }

        private static void Write(string path, byte[] content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, content);
            File.SetLastWriteTime(path, ServerDate);
        }

        private sealed class FixedVersion : IVersionProvider
        {
            public Version GetVersion() => new Version(VersionMajor, 0);
        }
    }
}
