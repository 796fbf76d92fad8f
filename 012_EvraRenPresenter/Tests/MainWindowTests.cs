using System;
using System.IO;
using EvraRen.Domain.DataTypes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Utils;
using EvraRen.Presenter.Windows.Views;
using NUnit.Framework;

namespace EvraRen.Presenter.Tests
{
    [TestFixture]
    public class MainWindowTests : PresenterFixture
    {
        /// <summary>
        /// As far as it runs without a licence: the main window's presenter reads the licence's customer as
        /// soon as its window opens, and creating and saving a project read the licence too. So the project is
        /// written as the domain writes it, and the project manager that the main window's commands call opens it,
        /// closes it and opens it again; the recent files keep it first and drop a file that is gone; the version
        /// check finds no server and reports that it found nothing newer.
        /// </summary>
        [Test]
        public void ProjectOpenCloseReopenRecentFilesAndVersionCheck()
        {
            Views.Define<IMonoSceneView>(() => new IView[] { Views.Fake<IMonoSceneView>() });
            Views.Define<ICameraView>(() => new IView[] { Views.Fake<ICameraView>() });
            string path = WriteProject((SceneGroupConfigType.Mono, new[] { SaveImages(Image(40, 30, (x, y) => 6 * x + y)) }));

            Assert.That(Services.ProjectManager.LoadExistingProject(path), Is.True, string.Join("\n", Messages));
            var scene = Views.GetWindowsOfType<IMonoSceneView>()[0];
            Services.ProjectManager.AbsoluteCloseProjectIfAny();
            Assert.That(Project, Is.Null);
            Assert.That(Views.GetWindowsOfType<IMonoSceneView>(), Is.Empty);
            Assert.That(Services.ProjectManager.LoadExistingProject(path), Is.True);
            Assert.That(Project.FilePaths.ProjectFilePath, Is.EqualTo(path));
            Assert.That(Views.GetWindowsOfType<IMonoSceneView>(), Has.Length.EqualTo(1).And.No.SameAs(scene));

            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewFolder());
            string gone = Path.Combine(NewFolder(), "gone.mpr");
            var recent = new RecentFilesManager();
            recent.AddToRecentlyUsedList(path);
            recent.AddToRecentlyUsedList(gone);
            recent.AddToRecentlyUsedList(path);
            Assert.That(recent.GetMostRecentList("mpr"), Is.EqualTo(new[] { path, gone }));
            recent.RemoveFromRecentlyUsedList(gone);
            Assert.That(new RecentFilesManager().GetMostRecentList("mpr"), Is.EqualTo(new[] { path }));

            VersionCheckEventArgs found = null;
            EventHandler<VersionCheckEventArgs> finished = (sender, e) => found = e;
            OnlineVersionChecker.Instance.VersionCheckFinished += finished;
            OnlineVersionChecker.Instance.PerformCheck(true);
            WaitFor(() => found != null, 30000);
            OnlineVersionChecker.Instance.VersionCheckFinished -= finished;
            Assert.That(found.NewerVersionDetected || found.NewerRevisionDetected, Is.False);
        }
    }
}
