/*
 * Drives two dialogs modally, as a user would. Each Then step given to UserAtTheScreen gets the
 * open form of the named type and clicks or edits its controls, while ShowDialog blocks the test
 * until a step closes the dialog. After it returns, the test checks that every step ran, which
 * message boxes came up and what the dialog produced.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Testers;
using EvraRen.LicenseManager;
using EvraRen.UI.Base.Dialogs;
using EvraRen.UI.Base.Properties;
using NUnit.Framework;

namespace EvraRen.UI.Base.Tests
{
    /// <summary>
    /// STA because WinForms dialogs need a single-threaded apartment.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class DialogTests
    {
        [Test]
        public void CameraLibrarySelectionDialog_StaysUntilALibraryIsSelectedIntoTheSettings()
        {
            var settings = new SystemSettings();
            settings.ActiveCameraDevices.DisableAllCameras();
            Settings.Default.SystemParameters = settings;
            // Set only inside the second step, so the check at the end fails if that step never
            // runs.
            bool openAfterFirstDone = false;

            using (var dialog = new CameraLibrarySelectionDialog(RegistrationManager.Instance, Settings.Default.SystemParameters))
            using (var user = new UserAtTheScreen()
                .Then<CameraLibrarySelectionDialog>(form => UserAtTheScreen.Find<Button>(form, "_doneBtn").PerformClick())
                .Then<CameraLibrarySelectionDialog>(form =>
                {
                    // The first Done click, made with no library selected, must leave the dialog
                    // open and raise the single info message checked below.
                    openAfterFirstDone = form.Visible;
                    // What switching "Basler devices" on in the grid does.
                    var grid = UserAtTheScreen.Find<PropertyGrid>(form, "_propertyGrid");
                    ((ActiveCameraDevices)grid.SelectedObject).RegularCameras.BaslerDevices = true;
                    // Refresh makes the grid show the value set directly on its object.
                    grid.Refresh();
                    UserAtTheScreen.Find<Button>(form, "_doneBtn").PerformClick();
                }))
            {
                Assert.That(dialog.ShowDialog(), Is.EqualTo(DialogResult.OK));

                Assert.That(user.Done, Is.True);
                Assert.That(user.Messages, Is.EqualTo(new[] { UIBaseResources.info + ": " + UIBaseResources.selectCameraLibraryMsg }));
            }

            Assert.That(openAfterFirstDone, Is.True);
            // The choice is written into the settings object the dialog was given, which is the
            // one held by Settings.Default.
            Assert.That(Settings.Default.SystemParameters.ActiveCameraDevices.Types, Is.EqualTo(ActiveCameraDeviceBrandType.Basler));
        }

        [Test]
        public void CrossSectionAreaCalculator_ComputesTheAreaOfTheShapeChosen()
        {
            using (var calculator = new CrossSectionAreaCalculator())
            using (var user = new UserAtTheScreen()
                .Then<CrossSectionAreaCalculator>(form =>
                {
                    UserAtTheScreen.Find<ComboBox>(form, "_shape").SelectedItem = SpecimenShape.Tube;
                    // What typing the diameters into the grid does.
                    var grid = UserAtTheScreen.Find<PropertyGrid>(form, "_dimensions");
                    var tube = (TubeSpecimen)grid.SelectedObject;
                    tube.OuterDiameter = 4;
                    tube.InnerDiameter = 2;
                    grid.Refresh();
                    UserAtTheScreen.Find<Button>(form, "_ok").PerformClick();
                }))
            {
                Assert.That(calculator.ShowDialog(), Is.EqualTo(DialogResult.OK));

                Assert.That(user.Done, Is.True);
                // Tube area is π/4·(D² − d²); with 4 and 2 that gives π/4·(16 − 4) = 3π, about
                // 9.4248.
                Assert.That(calculator.CrossSectionArea, Is.EqualTo(3 * Math.PI).Within(1e-12));
            }
        }
    }
}
