using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Wizards.Views;
using EvraRen.UI.Wizards.Controls;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// Job 2: the new project wizard, as the main window's presenter shows it for a real-time project, offers the
    /// fake camera; the user drops it into a mono group and finishes: the wizard gives a mono scene of that camera.
    /// (The scene window that a new project opens holds the camera canvas, which reads the licence, of which the
    /// tests have none.)
    /// </summary>
    public class NewProjectTests : UiFixture
    {
        [Test]
        public void Wizard_GivesTheMonoSceneOfTheCameraDroppedIntoItsGroup()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            var cameraParameters = SettingsLocator.Instance.GetSettings<SystemSettings>().CameraParameters;
            // The wizard takes the camera set over and releases it when it closes.
            var cameras = OpenedCameraSet.CreateForAllCameras(domain.Cameras, cameraParameters);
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
                var scenes = wizard.GetSelectedCameraConfigs().ExtractCameraInfos();
                Assert.That(scenes, Has.Length.EqualTo(1));
                Assert.That(scenes[0].Single().CameraId, Is.EqualTo(domain.Cameras.GetConnectedCamerasInfo().Single().CameraId));
                Assert.That(wizard.IsLiveProject, Is.True);
            }
        }
    }
}
