using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Windows;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The tools as the main window's Tools menu (and the camera synchronization panel) open them: the same form
    /// with its presenter, made by the window manager over a project that the test opens in the project manager as the
    /// domain hands it on.
    /// </summary>
    public class ToolsTests : UiFixture
    {
        private ProjectDomainServices _project;

        [TearDown]
        public void CloseProject()
        {
            if (_project != null)
                ((IDomainProjectLifetimeEventListener)Services.ProjectManager).OnProjectClosing(_project);
            _project = null;
        }

        private void Open(ProjectDomainServices project)
        {
            _project = project;
            ((IDomainProjectLifetimeEventListener)Services.ProjectManager).OnProjectOpened(project);
        }

        /// <summary>
        /// The vibrography tool over a computed project whose speckle image swings at 2.5 Hz (40 frames at 20 fps, a
        /// point probe in the middle, a millimetre a pixel): the user moves the frequency picker over the spectrum of the
        /// probe that the tool selects first: the amplitude shown is highest where the picker shows 2.5 Hz.
        /// </summary>
        [Test]
        public void Vibrography_ShowsTheSpectrumOfTheProbe()
        {
            var domain = StartDomain(20);
            var frames = Enumerable.Range(0, 40).Select(i => Speckle(2 - 1.5 * Math.Cos(2 * Math.PI * 2.5 * i / 20))).ToArray();
            var project = ImportProject(domain, 20, frames);
            project.ProjectStorage.SceneStorages[0].CameraStorages[0].ReferenceData
                .AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, new DoublePoint(80, 60)));
            Open(project);
            var system = ((IMonoStorage)project.ProjectStorage.SceneStorages[0]).CoordinateSystemsForSelectedPlane[0];
            system.ChangeDistanceMm(system.DistanceMm, ScaleFactorDistanceChangedSource.CoordinateSystem2DChange);
            bool stopped = false;
            project.TestManager.TestStateChanged += (s, e) => stopped |= e.TestState == DomainTestState.RecomputeStopped;
            project.TestManager.StartRecomputation(false, false);
            WaitFor(() => stopped, 60000);

            var spectrum = new List<(double Hz, double Amplitude)>();
            using (var tool = Windows.CreateWindow<IVibrographyToolView>(WindowId.CreateDefaultByType<IVibrographyToolView>()))
            {
                User.At<VibrographyTool>(form =>
                {
                    var picker = User.Find<TrackBar>(form, "_frequencyPicker");
                    for (int i = picker.Minimum; i <= picker.Maximum; i++)
                    {
                        picker.Value = i;
                        spectrum.Add((Number(User.Find<TextBox>(form, "_frequencyBox").Text), Number(User.Find<TextBox>(form, "_amplitudeBox").Text)));
                    }
                    form.Close();
                });
                tool.ShowModal();
            }

            Assert.That(spectrum, Is.Not.Empty, string.Join(" | ", User.Errors.Concat(Messages)));
            var peak = spectrum.Where(p => p.Hz > 1).OrderBy(p => p.Amplitude).Last();
            Assert.That(peak.Hz, Is.EqualTo(2.5).Within(0.3));
            Assert.That(peak.Amplitude, Is.EqualTo(1.5).Within(0.3));
        }

        /// <summary>
        /// The Campbell diagram of the vibrography tool, before any data is shown: the user picks the logarithmic
        /// amplitude axis from its context menu, which is then the one checked.
        /// </summary>
        [Test]
        public void CampbellDiagram_TakesTheAmplitudeAxisBeforeAnyData()
        {
            using (var diagram = new Panels.VibrographyCampbellDiagram())
            {
                var logarithmic = diagram.ContextMenuStrip.Items.OfType<ToolStripMenuItem>()
                    .SelectMany(item => item.DropDownItems.OfType<ToolStripMenuItem>()).Single(item => item.Tag?.ToString() == "Logarithmic");
                logarithmic.PerformClick();
                Assert.That(logarithmic.Checked, Is.True);
            }
        }

        /// <summary>
        /// The high-speed capture tool, made as the camera synchronization panel's presenter makes it (where the panel
        /// disables its button and the presenter throws alike without a high-speed camera), over a project of the fake
        /// camera, which is no high-speed camera: its presenter refuses the project as the window loads, the error
        /// reaches the handler to which the program reports what the UI thread throws (a fatal error: the program shows
        /// it and ends), and the dialog returns.
        /// </summary>
        [Test]
        public void HighSpeedCapture_RefusesAProjectWithoutAHighSpeedCamera()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            Open(Track(domain.Create(Path.Combine(NewFolder(), "live.mpr"), SceneGroupConfigType.Mono)));
            var errors = new List<Exception>();
            ThreadExceptionEventHandler report = (s, e) => errors.Add(e.Exception);
            Application.ThreadException += report;
            try
            {
                using (var tool = Windows.CreateWindow<IHighSpeedCaptureToolView>(WindowId.CreateDefaultByType<IHighSpeedCaptureToolView>()))
                {
                    User.At<HighSpeedCaptureTool>(form => form.Close());
                    Assert.That(tool.ShowModal(), Is.EqualTo(EnhancedDialogResult.Cancel));
                }
            }
            finally
            {
                Application.ThreadException -= report;
            }

            Assert.That(errors.Select(e => e.Message), Is.EqualTo(new[] { "At least one high-speed camera must be connected." }));
            // The program ends there; here the tool's presenter, which never opened, leaves the project manager.
            var closing = typeof(UiProjectLifetimeManagerBase).GetField(nameof(UiProjectLifetimeManagerBase.ProjectClosing), BindingFlags.NonPublic | BindingFlags.Instance);
            var handlers = (EventHandler<ProjectLifetimeEventArgs>)closing.GetValue(Services.ProjectManager);
            closing.SetValue(Services.ProjectManager, handlers.GetInvocationList().Where(h => !(h.Target is ProjectRegistrationHelper helper &&
                typeof(ProjectRegistrationHelper).GetField("_projectEventListener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(helper)
                    is HighSpeedCaptureToolPresenter)).Aggregate((EventHandler<ProjectLifetimeEventArgs>)null, (all, h) => all + (EventHandler<ProjectLifetimeEventArgs>)h));
        }

        private static double Number(string text) => double.Parse(text.Split(' ')[0], CultureInfo.CurrentCulture);
    }
}
