using System.IO;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.UI.Controls;
using FontMercury.Sharp;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// In the mono scene window over the fake camera, which replays a speckle image moved by 0, 3 and 6 px:
    /// the camera panel's run button starts the live view, whose frames the canvas gets from the camera, and its
    /// frame rate box sets the camera's rate; a measurement, which the main window's start would refuse without a
    /// licence (RunTest), is recorded in the domain and played back with the scene's seek panel: the canvas gets the
    /// frame sought. (The main window, which holds the full seek panel, and the camera window's canvas read the
    /// licence, of which the tests have none.)
    /// </summary>
    public class CameraTests : UiFixture
    {
        [Test]
        public void LiveViewFromTheFakeCamera_ThenTheRecordingIsPlayedBackWithTheSeekPanel()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(3), Speckle(6)));
            var project = Track(domain.Create(Path.Combine(NewFolder(), "live.mpr"), SceneGroupConfigType.Mono));
            var ui = OpenInUi(project);
            var scene = ShowMonoScene(out var canvas);
            int shown = 0;
            canvas.When(c => c.DisplaySceneImage(Arg.Is<CameraFrameData>(f => f != null && f.Width == Width), Arg.Any<PerspectiveTransformMatrix>(),
                Arg.Any<DoubleCoordinateSystem?>())).Do(c => shown++);

            User.Find<IconCheckBox>(scene, "_startStopCamera").Checked = true;
            WaitFor(() => shown >= 3);
            Assert.That(project.ProjectStorage.CameraSet.IsRunning, Is.True);
            User.Find<FractionalNumericUpDown>(scene, "_setFPS").Value = 4;
            Assert.That(project.ProjectStorage.CameraSet.PropertyCameras[0].Fps.Value, Is.EqualTo(4));
            User.Find<IconCheckBox>(scene, "_startStopCamera").Checked = false;
            WaitFor(() => !project.ProjectStorage.CameraSet.IsRunning);

            project.TestManager.StartAllCameras();
            project.TestManager.StartLiveTest(false, false);
            WaitFor(() => project.ProjectStorage.FrameStorage.Count >= 4);
            project.TestManager.StopLiveTest(false, false);
            WaitFor(() => !ui.TestManager.LiveTestRunning);
            project.TestManager.WaitForLiveData();
            ui.TestManager.SaveBufferedFramesIfAny();
            var slider = User.Find<RangeSlider>(scene, "_seekSlider");
            WaitFor(() => slider.Max == project.ProjectStorage.FrameStorage.Count - 1);
            shown = 0;
            slider.Value = 2;
            WaitFor(() => ui.ShownFramesManager.FrameIndexOrNegative == 2 && shown > 0);
        }
    }
}
