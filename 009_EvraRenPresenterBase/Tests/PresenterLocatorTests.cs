/*
 * Checks that PresenterLocator builds a presenter from the views registered with it. The services
 * come from a container that is filled only after the locator exists. A second request for the
 * same presenter type is refused, and camera views arrive sorted by camera index. A secondary
 * locator sees the presenter its primary holds for as long as the primary holds it. A presenter
 * created again after a release tracks whether a project is open.
 */
using System;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base.Services;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Presenter.Base.Tests
{
    /// <summary>
    /// The locator fills a presenter's constructor from the views registered with it.
    /// </summary>
    [TestFixture]
    public class PresenterLocatorTests : UiFixture
    {
        public interface IMainWindowView : IWindowView
        {
        }

        public interface ICameraWindowView : IWindowView
        {
        }

        private sealed class MainWindow : View, IMainWindowView
        {
            public string Text { get; set; }

            public void Close() { }

            public void Hide() { }

            public void Activate() { }
        }

        private sealed class CameraWindow : View, ICameraWindowView
        {
            public string Text { get; set; }

            public void Close() { }

            public void Hide() { }

            public void Activate() { }
        }

        /// <summary>
        /// The constructor takes the services, the main view and all camera views. The locator must
        /// find each of them from what it was given.
        /// </summary>
        private sealed class CamerasPresenter : MasterViewProjectLifetimeAwarePresenter<IMainWindowView>
        {
            protected CamerasPresenter(IApplicationUiServices services, IMainWindowView main, ICameraWindowView[] cameras)
                : base(services, main)
            {
                Services = services;
                Main = main;
                Cameras = cameras;
            }

            public IApplicationUiServices Services { get; }

            public IMainWindowView Main { get; }

            public ICameraWindowView[] Cameras { get; }

            /// <summary>
            /// Makes the base class's open-project flag visible to the test.
            /// </summary>
            public bool ProjectOpen => IsProjectOpen;

            protected override void OnProjectOpened() { }

            protected override void OnProjectClosing() { }
        }

        /// <summary>
        /// Only the camera index varies between the windows made here. The test checks it back
        /// through CamStorageIndex.
        /// </summary>
        private static WindowId Id<TView>(int cameraIndex) =>
            new WindowId(typeof(TView), cameraIndex, 3, false, ProjectType.Measurement, SceneGroupConfigType.Mono, 0);

        [Test]
        public void PresenterGetsItsViewCamerasInIndexOrderAndTheServices()
        {
            StartUi(5, SaveImages(Speckle(), Speckle(1)));
            var container = new SingleObjectContainer<IApplicationUiServices>();
            var primary = new PresenterLocator(null, container);
            var main = new MainWindow { Id = WindowId.CreateDefaultByType<IMainWindowView>() };
            // The cameras are added in the order 2, 0, 1, so the check for 0, 1, 2 proves the
            // locator sorts them.
            var cameras = new[] { 2, 0, 1 }.Select(index => new CameraWindow { Id = Id<ICameraWindowView>(index) }).ToArray();
            primary.AddViews(new IView[] { main }.Concat(cameras));
            // The services are registered after the locator was made, as the program does.
            container.Register(App);

            // The Lazy is only a handle. The presenter is built by
            // InitializePresentersIfNotInitialized or by reading Value.
            Lazy<CamerasPresenter> presenter = primary.CreatePresenter<CamerasPresenter>();
            // A second request for a presenter type that is already registered throws.
            Assert.Throws<ArgumentException>(() => primary.CreatePresenter<CamerasPresenter>());
            primary.InitializePresentersIfNotInitialized();

            Assert.That(presenter.Value.Main, Is.SameAs(main));
            Assert.That(presenter.Value.Cameras.Select(item => item.Id.CamStorageIndex), Is.EqualTo(new[] { 0, 1, 2 }));
            // Same instance as App, even though App was registered after the locator was made. So
            // the container is read when the presenter is built, not when the locator is made.
            Assert.That(presenter.Value.Services, Is.SameAs(App));
            // A secondary locator finds the presenter of its primary.
            var secondary = new PresenterLocator(primary, container);
            primary.ReleasePresentersIfInitialized();
            // After the release, the secondary locator finds nothing, because it asks the primary
            // for its current presenters.
            Assert.That(secondary.GetPresenter<CamerasPresenter>(), Is.Null);

            // Initialized presenters follow the project's lifetime.
            Lazy<CamerasPresenter> again = primary.CreatePresenter<CamerasPresenter>();
            Assert.That(secondary.GetPresenter<CamerasPresenter>(), Is.Not.Null);
            primary.InitializePresentersIfNotInitialized();
            // Before OpenProject, no project is open. OpenProject then turns the flag on through
            // the presenter's project-lifetime handling.
            Assert.That(again.Value.ProjectOpen, Is.False);
            OpenProject();
            Assert.That(again.Value.ProjectOpen, Is.True);
            primary.ReleasePresentersIfInitialized();
        }
    }
}
