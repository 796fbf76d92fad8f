/*
 * Opens the I/O services panel in a window made by WindowManager and adds a service through the
 * panel's wizard. It then checks that the panel's list and the application's service manager hold
 * the same single service. A second test runs a coordinate-system update of the merged image
 * overlay on a worker task under a time limit.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Tests;
using EvraRen.UI.Base.Panels;
using EvraRen.UI.Base.Controls.Overlays;
using EvraRen.UI.Base.Services;
using EvraRen.UI.Base.Wizards;
using EvraRen.Utilities;
using NUnit.Framework;
using OpenGLCanvas2DLib;

namespace EvraRen.UI.Base.Tests
{
    /// <summary>
    /// The I/O services panel in a window that the view factory makes, over the application services of part 009's tests
    /// (the domain over the project's fake camera). The merged canvas panel is not opened here: its constructor reads the
    /// designation of the current licence, which only a licensed start has.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class PanelTests : UiFixture
    {
        /// <summary>A window holding the I/O services panel, as the programs' windows hold it.</summary>
        private sealed class PanelsWindow : Form, IWindowView
        {
            public PanelsWindow()
            {
                Size = new Size(400, 300);
                Controls.Add(Io);
                // Docked to fill, so the panel takes the window's client area.
                Io.Dock = DockStyle.Fill;
            }

            public IoServicesPanel Io { get; } = new IoServicesPanel();

            /// <summary>
            /// Creates a new cursor manager over this window on every read.
            /// </summary>
            public ICursorManager CursorManager => new CursorManager(this);

            public WindowId Id { get; set; }

            public IUserInterfaceLink Link { get; set; }

            public bool VetoWindowClose { get; set; }

            /// <summary>
            /// This window has nothing to rebuild or free, so both methods stay empty.
            /// </summary>
            public void Reinitialize(IPresenterFactory factory)
            {
            }

            public void ReleaseResources()
            {
            }
        }

        [Test]
        public void IoServicesPanelOpensWithItsPresenterAndItsWizardAddsAService()
        {
            // The fixture is started before App is read below.
            StartUi(10, SaveImages(Speckle()));
            var appUiServices = new SingleObjectContainer<IApplicationUiServices>();
            // Registered before the manager makes any window, since Get on an empty container
            // throws.
            appUiServices.Register(App);
            var windows = new WindowManager(Assembly.GetExecutingAssembly(), appUiServices);

            // The cast expects the manager, given this assembly, to make a PanelsWindow for
            // IWindowView.
            using (var window = (PanelsWindow)windows.CreateStandaloneWindow<IWindowView>(WindowId.CreateDefaultByType<IWindowView>()))
            {
                window.Show();
                // Lets the window handle the messages queued by showing it before the panel's list
                // is read.
                Application.DoEvents();
                var services = UserAtTheScreen.Find<ListBox>(window.Io, "_serviceListBox");
                Assert.That(services.Items, Is.Empty);

                using (var user = new UserAtTheScreen()
                    .Then<ServiceWizard>(wizard =>
                    {
                        UserAtTheScreen.Find<RadioButton>(wizard, "_testingMachineOutput").Checked = true;
                        // Next > is found by its text among the buttons one level inside the
                        // _wizard control; Single requires exactly one such button.
                        wizard.Controls.Find("_wizard", true).Single().Controls.OfType<Control>()
                            .SelectMany(area => area.Controls.OfType<Button>()).Single(button => button.Text == "Next >").PerformClick();
                    })
                    .Then<ServiceWizard>(wizard =>
                        wizard.Controls.Find("_wizard", true).Single().Controls.OfType<Control>()
                            .SelectMany(area => area.Controls.OfType<Button>()).Single(button => button.Text == "Finish").PerformClick()))
                {
                    // The steps above act on the wizard that this click opens.
                    UserAtTheScreen.Find<Button>(window.Io, "_addService").PerformClick();
                    Assert.That(user.Done, Is.True);
                }

                // Exactly one service is listed, and its parameters match the output chosen by the
                // radio button.
                var listed = services.Items.Cast<IService>().Single();
                Assert.That(listed.ServiceParameters, Is.InstanceOf<TestingMachineOutputServiceParameters>());
                // The panel lists the same object that the service manager holds.
                Assert.That(App.IoServiceManager.Services, Is.EqualTo(new[] { listed }));
                window.Close();
            }
        }

        [Test]
        public void MergedImageOverlayLaysTheGridOverAFrameUnder100PxHigh()
        {
            var system = new CoordinateSystem2D(true);
            // A frame 60 px high, under the 100 px named in the test.
            system.RescaleToFrameAndReset(80, 60);
            using (var canvas = new OpenGLCanvas2D())
            {
                var overlay = new MergedImageOverlay(canvas);
                overlay.SetCameraCount(1);
                overlay.FrameResolutions = new[] { new Size(80, 60) };

                // Wait returns false after 10 s, so a hang inside the update fails the test
                // instead of blocking the run.
                Assert.That(Task.Run(() => overlay.UpdateCoordinateSystem(0, system)).Wait(10000), Is.True);
            }
        }
    }
}
