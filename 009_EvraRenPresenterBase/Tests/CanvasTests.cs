/*
 * Tests that drive the mono and stereo canvas presenters and the save-video dialog presenter
 * against two in-memory views, on a UI and project set up by the fixture's StartUi and OpenProject
 * helpers from saved speckle images. Canvas records presenter calls as "Name value" strings in
 * Calls and keeps the last frames, references and probe and primitive flags it was given.
 * SaveVideoDialog keeps the range and fps it is filled with and answers ShowModal with Ok at once,
 * so ModalData acts as the user's choice. The tests check the flags stored in the camera storage
 * and the frames reaching the canvas, which they poll with SpinWait. They also check a video file
 * that is written through the dialog and read back with VideoReader.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using DigitalImageCorrelation.IO;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Dialogs;
using EvraRen.Presenter.Base.Dialogs.Views;
using EvraRen.Presenter.Base.Panels;
using EvraRen.Presenter.Base.Panels.Views;
using EvraRen.Presenter.Base.Services;
using NUnit.Framework;

namespace EvraRen.Presenter.Base.Tests
{
    /// <summary>
    /// The canvas presenters of a scene, and the video their dialog saves.
    /// </summary>
    [TestFixture]
    public class CanvasTests : UiFixture
    {
        /// <summary>
        /// Empty view type whose only use here is as the window type inside SceneId's WindowId,
        /// which every view in these tests gets.
        /// </summary>
        public interface ISceneWindowView : IWindowView
        {
        }

        /// <summary>
        /// The canvas: keeps what the presenter shows; its displayed image is the first camera frame shown.
        /// </summary>
        private sealed class Canvas : View, IMergedGLCanvasPanelView
        {
            /// <summary>
            /// Assertions match these strings exactly or by prefix, so the wording of each
            /// Calls.Add has to stay in step with the tests.
            /// </summary>
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// The presenter's SetCameraFrameData may arrive while the test thread polls this field
            /// with SpinWait; volatile makes each poll read the newest array.
            /// </summary>
            public volatile CameraFrameData[] Frames;
            public ReferenceTrackedData[] References;
            /// <summary>
            /// Nullable, so a test can tell "never set" (null) from an explicit false.
            /// </summary>
            public bool? ProbesHidden;
            public bool? PrimitivesAddedHere;

            public bool IsCoordinateSystemBtnEnabled { set => Calls.Add("CoordinateSystemButton " + value); }

            /// <summary>
            /// Setters and methods that no test checks accept their value and drop it.
            /// </summary>
            public bool IsCoordinateSystemBtnChecked { set { } }

            public bool OverlayInteractivityEnabled { set { } }

            /// <summary>
            /// Only addedHere is kept; addedInOtherDisplays is ignored.
            /// </summary>
            public void SetPrimitivesAdded(bool addedHere, bool addedInOtherDisplays) => PrimitivesAddedHere = addedHere;

            public void SetProbesHidden(bool value) => ProbesHidden = value;

            public void SetInvertColors(bool value) { }

            public void SetClippings(bool value) { }

            public void SetMetrologyToolEnabled(bool value) { }

            public void SetFocusToolEnabled(bool value) { }

            public void SetVideoSavingEnabled(bool value) => Calls.Add("VideoSaving " + value);

            public void SetStopVideoVisible(bool visible) => Calls.Add("StopVideo " + visible);

            public void SetVectorMultiplier(float vectorMultiplier, bool refreshCanvas) { }

            /// <summary>
            /// Only the length of the colour scale is logged, not its entries.
            /// </summary>
            public void SetColorScheme(uint[] colorScale) => Calls.Add("ColorScheme " + colorScale.Length);

            public void RestoreCameraParameters(CameraUiParameters cameraParams) => Calls.Add("CameraParameters");

            public void InitReferenceData(params ReferenceTrackedData[] trackedDataPx) => References = trackedDataPx;

            public void InitMeasuringData(ReferenceTrackedData measuringDataPx) { }

            /// <summary>
            /// Logged with a trailing space before the index, so the prefix "CoordinateSystem "
            /// matches these entries but not "CoordinateSystemButton True".
            /// </summary>
            public void SetCoordinateSystem2D(int index, CoordinateSystem2D coordSystem, bool mappingChanged, bool refreshCanvas) => Calls.Add("CoordinateSystem " + index);

            public void ResetScaleRange() { }

            public void RefreshCanvas() { }

            public void SetTemplateSize(Size templateSize, Size widthTemplateSize) { }

            public void SetCameraFrameData(CameraFrameData[] frames) => Frames = frames;

            public void ShowReferenceTrackedData(ReferenceTrackedData trackedDataPx, GraphFrameData graphDataMm) { }

            public void ShowDeformedTrackedData(DeformedTrackedData trackedDataPxOrMm, GraphFrameData graphDataMm, bool isReference) { }

            public void ShowMeasuringData(IRenderableTrackedData measuringDataPxOrMm, GraphFrameData graphDataMm, bool refreshCanvas) { }

            public void SetCameraCalibrated(bool calibrated) { }

            /// <summary>
            /// Size of the view itself (View's Width and Height), not of any frame.
            /// </summary>
            public Size GetDisplayedImageSize => new Size(Width, Height);

            /// <summary>
            /// Returns null until a frame has arrived; the includeAlphaChannelToRgb argument does
            /// not change the result.
            /// </summary>
            public Bitmap AcquireDisplayedImage(bool includeAlphaChannelToRgb)
            {
                CameraFrameData frame = Frames?.FirstOrDefault();
                if (frame == null)
                    return null;
                var bitmap = new Bitmap(frame.Width, frame.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                for (int y = 0; y < frame.Height; y++)
                    for (int x = 0; x < frame.Width; x++)
                    {
                        // Frame data is read as one byte per pixel, row after row: with width 100,
                        // pixel (3, 2) is byte 2 * 100 + 3 = 203.
                        byte grey = frame.Data[y * frame.Width + x];
                        // The same byte goes into red, green and blue, giving a grey 24-bit pixel.
                        bitmap.SetPixel(x, y, Color.FromArgb(grey, grey, grey));
                    }
                return bitmap;
            }
        }

        /// <summary>
        /// The save-video dialog: keeps what the presenter gives it; closes with Ok and the choice given.
        /// </summary>
        private sealed class SaveVideoDialog : View, ISaveVideoDialogView
        {
            /// <summary>
            /// FrameCount is set to -1 by SuppressSaveFunction, so the save test's check of
            /// FrameCount against the project's frame count also catches a suppressed save.
            /// </summary>
            public int FrameCount, CurrentFrame, RangeStart, RangeEnd;
            public double Fps;

            public string Text { get; set; }

            public SaveVideoInfo ModalData { get; set; }

            public void Close() { }

            public void Hide() { }

            public void Activate() { }

            /// <summary>
            /// Returns Ok without showing anything, so the presenter goes on with whatever
            /// ModalData the test has set.
            /// </summary>
            public EnhancedDialogResult ShowModal() => EnhancedDialogResult.Ok;

            /// <summary>
            /// Only fps is kept; the save test hands it back in SaveVideoInfo.
            /// </summary>
            public void InitPlaybackParameters(double fps, bool computedFramesOnly, bool computedDataAvailable) => Fps = fps;

            /// <summary>
            /// The range is stored as given; rangeBackwards is ignored.
            /// </summary>
            public void InitRangeSelection(int frameCount, int currentFrame, int rangeStart, int rangeEnd, bool rangeBackwards)
            {
                FrameCount = frameCount;
                CurrentFrame = currentFrame;
                RangeStart = rangeStart;
                RangeEnd = rangeEnd;
            }

            public void SuppressSaveFunction() => FrameCount = -1;

            public void UpdateVideoLength() { }
        }

        /// <summary>
        /// Every view in these tests gets an equal id, built from ISceneWindowView and a mono
        /// measurement scene configuration.
        /// </summary>
        private static WindowId SceneId() =>
            new WindowId(typeof(ISceneWindowView), 0, 1, false, ProjectType.Measurement, SceneGroupConfigType.Mono, 0);

        [Test]
        public void MonoCanvasStoresFlipsAndRotationsAndFollowsTheProbes()
        {
            StartUi(5, SaveImages(Speckle(), Speckle(1)));
            ProjectUiServices project = OpenProject();
            var canvas = new Canvas { Id = SceneId() };
            var presenter = Presenter<MergedGLCanvasMonoPresenter>(canvas);
            // The presenter enables the canvas while it is being built.
            Assert.That(canvas.Enabled);
            // SupersetOf ignores order and any other calls logged alongside these three.
            Assert.That(canvas.Calls, Is.SupersetOf(new[] { "CoordinateSystemButton True", "VideoSaving True", "CameraParameters" }));

            // Flips and rotations are stored with the camera storage of the scene.
            ICameraStorage camera = project.ProjectStorage.SceneStorages[0].CameraStorages[0];
            // Each setter writes straight into the camera's UiParameters, which the next assertion
            // reads back.
            presenter.SetFlipV(true);
            presenter.SetRotateL(true);
            presenter.SetLabelsHidden(true);
            // FlippedH was never set, so it stays false while the three set flags read true.
            Assert.That(new[] { camera.UiParameters.FlippedV, camera.UiParameters.RotatedL, camera.UiParameters.LabelsHidden, camera.UiParameters.FlippedH }, Is.EqualTo(new[] { true, true, true, false }));
            presenter.SetFlipV(false);
            // Clearing the vertical flip changes only that flag.
            Assert.That(camera.UiParameters.FlippedV, Is.False);

            // The canvas shows the probes of the scene's cameras: added ones are shown, hidden ones shown again on request.
            ReferenceTrackedData reference = camera.ReferenceData;
            // A mono scene has a single camera, so the canvas gets exactly that camera's reference
            // data.
            Assert.That(canvas.References, Is.EqualTo(new[] { reference }));
            var probe = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(50, 50));
            reference.AddPrimitive(probe);
            // Adding a probe makes the presenter tell the canvas that probes are not hidden.
            Assert.That(canvas.ProbesHidden, Is.False);
            // Hides PointProbe number 0; the next assertion checks that this is the probe just
            // added.
            reference.HidePrimitive(PrimitiveType.PointProbe, 0);
            Assert.That(probe.IsHidden);
            presenter.ShowAllProbes();
            Assert.That(probe.IsHidden, Is.False);
            // Choosing a tool to enter primitives: the second call, which tells apart ConstantDistance, decides.
            reference.SetActivePrimitiveType(PrimitiveType.PointProbe);
            // Setting the active primitive type on the reference data reaches the canvas as
            // SetPrimitivesAdded(true, …).
            Assert.That(canvas.PrimitivesAddedHere, Is.True);
            presenter.UncheckRefDataModifiers();
            // UncheckRefDataModifiers resets the active type to None, which the canvas sees as
            // SetPrimitivesAdded(false, …).
            Assert.That(reference.ActivePrimitiveType, Is.EqualTo(PrimitiveType.None));
            Assert.That(canvas.PrimitivesAddedHere, Is.False);

            // The camera frames reach the canvas through the shown frames.
            Assert.That(SpinWait.SpinUntil(() => canvas.Frames?.FirstOrDefault() != null, 10000));
            // Frames reach the canvas asynchronously, so the test waits up to 10 s for a first one
            // before comparing its width with the saved images' Width.
            Assert.That(canvas.Frames[0].Width, Is.EqualTo(Width));

            // After a change of plane the canvas follows the new plane's coordinate system once, and the old plane's no more.
            var mono = (IMonoStorage)project.ProjectStorage.SceneStorages[0];
            // The clone is a separate plane object; PlaneOffset 1 sets it apart from plane 0.
            var plane = (CoordinateSystem2DPlane)mono.CoordinateSystemPlanes[0].Clone();
            plane.PlaneOffset = 1;
            // The property is given a whole new array, built with Concat, rather than having its
            // array changed in place.
            mono.CoordinateSystemPlanes = mono.CoordinateSystemPlanes.Concat(new[] { plane }).ToArray();
            mono.CoordinateSystemSelectedPlane = 1;
            // Cleared after the plane switch, so only calls caused by the lock change below are
            // counted.
            canvas.Calls.Clear();
            // Changing a coordinate system of the selected plane is expected to reach the canvas
            // as one SetCoordinateSystem2D call.
            plane.CoordinateSystems[0].PositionLocked = true;
            // Exactly 1: the new plane's change is forwarded and is not doubled.
            Assert.That(canvas.Calls.Count(call => call.StartsWith("CoordinateSystem ")), Is.EqualTo(1));
            mono.CoordinateSystemSelectedPlane = 0;
            // After switching back to plane 0, changing the old plane must still run without an
            // exception.
            Assert.DoesNotThrow(() => plane.CoordinateSystems[0].PositionLocked = false);
        }

        [Test]
        public void StereoCanvasShowsCameraAOnlyAndRefusesTheMonoTools()
        {
            // One image folder serves both stereo cameras.
            string images = SaveImages(Speckle(), Speckle(1));
            StartUi(5, images, images);
            ProjectUiServices project = OpenProject(SceneGroupConfigType.Stereo, 2);
            var canvas = new Canvas { Id = SceneId() };
            var presenter = Presenter<MergedGLCanvasStereoPresenter>(canvas);
            // Only camera 0's reference data reaches the canvas, not both cameras'.
            Assert.That(canvas.References, Is.EqualTo(new[] { project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData }));
            // The stereo presenter throws NotSupportedException for the coordinate-system and
            // metrology tools.
            Assert.Throws<NotSupportedException>(() => presenter.SetCoordSystemShown(true));
            Assert.Throws<NotSupportedException>(() => presenter.SetMetrologyToolShown(true));
            Assert.That(SpinWait.SpinUntil(() => canvas.Frames != null, 10000));
            // One frame array entry: only one camera's frame is shown.
            Assert.That(canvas.Frames.Length, Is.EqualTo(1));
        }

        [Test]
        public void SaveVideoDialogSavesTheFramesAsVideo()
        {
            StartUi(10, SaveImages(Speckle(), Speckle(1), Speckle(2)));
            ProjectUiServices project = OpenProject();
            project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(80, 60)));
            DomainTestManager tests = App.ProjectManager.DomainProject.TestManager;
            // WaitFor starts the live test and returns once the test manager reports
            // TestInitialized.
            WaitFor(project.TestManager, DomainTestState.TestInitialized, () => tests.StartLiveTest(false, false));
            // One second of live capture; how many frames this yields depends on timing.
            Thread.Sleep(1000);
            WaitFor(project.TestManager, DomainTestState.TestStopped, () => tests.StopLiveTest(false, false));
            project.TestManager.WaitForLiveData();
            // Buffered frames are saved so that FrameStorage.Count below covers everything
            // captured.
            project.TestManager.SaveBufferedFramesIfAny();
            // Because the count varies from run to run, every later expectation is derived from
            // it.
            int frames = project.ProjectStorage.FrameStorage.Count;

            // The dialog's presenter fills it from the project; the choice: every second frame of the range.
            var dialog = new SaveVideoDialog { Id = SceneId() };
            // Building the presenter fills the dialog from the project.
            var dialogPresenter = Presenter<SaveVideoDialogPresenter>(dialog);
            // The preset range spans every stored frame, from 0 to frames - 1.
            Assert.That((dialog.FrameCount, dialog.RangeStart, dialog.RangeEnd), Is.EqualTo((frames, 0, frames - 1)));
            // Step 2 over 0..frames-1: with 7 frames it keeps 0, 2, 4, 6, so 4 = (7 + 1) / 2; with
            // 6 frames it keeps 0, 2, 4, so 3 = (6 + 1) / 2 in integer division.
            int saved = dialogPresenter.GetSavedFrameCount(0, frames - 1, 2, false);
            Assert.That(saved, Is.EqualTo((frames + 1) / 2));
            string path = Path.Combine(NewFolder(), "video.avi");
            // The choice repeats the dialog's own range and fps, with step 2 and Motion JPEG, to
            // match the count computed above.
            dialog.ModalData = new SaveVideoInfo(path, 0, frames - 1, dialog.Fps, 2, false, false, SaveVideoFormat.MotionJpeg);
            // An older file of that name, whose overwrite the user confirmed in the file dialog, is replaced.
            File.WriteAllText(path, "an older file");

            // The canvas asks for the dialog and saves the video of the frames it shows.
            ((ViewFactory)App.ViewFactory).Windows.Add(dialog);
            var canvas = new Canvas { Id = SceneId() };
            var canvasPresenter = Presenter<MergedGLCanvasMonoPresenter>(canvas);
            // Set from a WorkflowStateChanging handler, which need not run on the test thread;
            // waiting on the event blocks until saving has stopped.
            using (var stopped = new ManualResetEventSlim())
            {
                project.TestManager.WorkflowStateChanging += state => { if (state == UiTestManager.WorkflowState.SaveVideoStopped) stopped.Set(); };
                canvasPresenter.SaveVideoSequence();
                // The save is given up to 30 s to reach SaveVideoStopped.
                Assert.That(stopped.Wait(30000));
            }
            // The stop-video control is shown during the save and hidden again afterwards.
            Assert.That(canvas.Calls, Does.Contain("StopVideo True").And.Contain("StopVideo False"));
            Assert.That(App.MessageReporter.Warnings, Is.Empty);
            using (var video = new VideoReader(path))
            {
                // The file holds exactly the frames counted for step 2, at the images' size.
                Assert.That(video.FrameCount, Is.EqualTo(saved));
                Assert.That((video.Width, video.Height), Is.EqualTo((Width, Height)));
            }
        }
    }
}
