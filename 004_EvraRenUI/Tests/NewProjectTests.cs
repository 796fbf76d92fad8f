using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Wizards.Views;
using EvraRen.UI.Wizards.Controls;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The new project wizard, as the main window's presenter shows it for a real-time project, offers the
    /// fake camera; the user drops it into a mono group and finishes: the wizard gives a mono scene of that camera,
    /// whose project opens in the scene window and is saved, closed and opened again. The stereo scene, of two cameras,
    /// is a licensed feature of the wizard, which refuses it here (no licence).
    /// </summary>
    public class NewProjectTests : UiFixture
    {
        /// <summary>
        /// A stereo group, of two cameras, is a licensed feature: without a licence the wizard refuses the user's
        /// choice of it with a warning and keeps the mono groups in view.
        /// </summary>
        [Test]
        public void Wizard_RefusesTheStereoGroupWithoutALicence()
        {
            var boxes = new List<string>();
            Control[] shown = null;
            using (User.ClosingMessageBoxes(boxes))
            using (var wizard = Windows.CreateWindow<INewProjectWizardView>(WindowId.CreateDefaultByType<INewProjectWizardView>()))
            {
                wizard.Initialize(null, NewProjectType.FromExistingImages, Services.HeartBeatProvider, Services.MessageReporter);
                User.At<Form>(form =>
                {
                    User.Find<RadioButton>(form, "_stereoCams").PerformClick();
                    shown = User.Find<FlowLayoutPanel>(form, "_flowCamerasUnits").Controls.Cast<Control>().ToArray();
                    form.Close();
                });
                wizard.ShowModal();
            }
            Assert.That(boxes, Has.Some.Contains(Properties.UiStrings.featureLimitedByLicense), string.Join(" | ", User.Errors));
            Assert.That(shown.Cast<CamerasUnit>().Select(unit => unit.Type), Is.EqualTo(new[] { SceneGroupConfigType.Mono }));
        }

        /// <summary>
        /// The wizard's project, created as DomainProjectManager.CreateNewProject does and saved as its SaveProject
        /// does (which reads the licence, of which the tests have none), opens in the program's project manager, told
        /// by the domain's as the program joins them, and its scene window shows the camera; the program's close
        /// closes the window and the project; opened again, it holds the mono scene of the camera.
        /// </summary>
        [Test]
        public void WizardsMonoScene_OpensInTheSceneWindow_IsSavedClosedAndOpenedAgain()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            var cameraParameters = SettingsLocator.Instance.GetSettings<SystemSettings>().CameraParameters;
            // The wizard takes the camera set over and releases it when it closes.
            var cameras = OpenedCameraSet.CreateForAllCameras(domain.Cameras, cameraParameters);
            SceneSetup setup;
            using (var wizard = Windows.CreateWindow<INewProjectWizardView>(WindowId.CreateDefaultByType<INewProjectWizardView>()))
            {
                wizard.Initialize(cameras, NewProjectType.RealtimeMeasurement, Services.HeartBeatProvider, Services.MessageReporter);
                User.At<Form>(form =>
                {
                    var preview = User.Find<FlowLayoutPanel>(form, "_flowAvailableCameras").Controls.OfType<CameraPreview>().First();
                    var group = form.Controls.Find("_flowPreviewPanel", true).First(panel => panel.Visible);
                    // The user's drop of the camera into the group.
                    typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(group,
                        new object[] { new DragEventArgs(new DataObject(preview), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
                    User.All<Button>(form).Single(button => button.Text == "Finish").PerformClick();
                });

                Assert.That(wizard.ShowModal(), Is.EqualTo(EnhancedDialogResult.Ok), string.Join(" | ", Messages.Concat(User.Errors)));
                Assert.That(wizard.IsLiveProject, Is.True);
                setup = wizard.GetSelectedCameraConfigs();
            }
            var camera = setup.ExtractCameraInfos().Single().Single();
            Assert.That(camera.CameraId, Is.EqualTo(domain.Cameras.GetConnectedCamerasInfo().Single().CameraId));

            string path = Path.Combine(NewFolder(), "new.mpr"), xml = Path.Combine(NewFolder(), "new.xml");
            using (var created = domain.Factory.CreateLive(path, new PresentationSettings(), new ComputationSettings(), setup, ProjectType.Measurement))
                ObjectSerializer<ProjectStorage>.Serialize(xml, created.ProjectStorage, false);
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                zip.CreateEntryFromFile(xml, "new.xml");
            UniqueNameRegister.Instance.Reset();

            var manager = (UiProjectLifetimeManagerBase)Services.ProjectManager;
            domain.Projects.RegisterListener(manager);
            domain.Projects.OpenProject(path);
            var scene = ShowMonoScene(out _);
            WaitFor(() => scene.Text.Contains(camera.CameraName));
            // The program's close: its scene windows, then its domain project manager (the test's holds the project).
            manager.AbsoluteCloseProjectIfAny();
            domain.Projects.CloseProjectIfAny();
            Assert.That(scene.IsDisposed && manager.ProjectUiServices == null);
            domain.Projects.OpenProject(path);
            var opened = manager.ProjectUiServices.ProjectStorage;
            Assert.That(opened.SceneStorages.Single(), Is.TypeOf<MonoSceneStorage>());
            Assert.That(opened.FrameStorage.GetCameraInfo(0, 0).CameraId, Is.EqualTo(camera.CameraId));
            Assert.That(Messages.Concat(User.Errors), Is.Empty);
        }
    }
}
