using System.IO;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Panels;
using EvraRen.Utilities.DomainTools;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The probes dialog: the 3D positions of the point probes are loaded from a coordinates file into the
    /// probes of the same name (the file's other points join them), as the stereo calibration asks for them.
    /// </summary>
    public class ProbesTests : UiFixture
    {
        [Test]
        public void ProbeCoordinates_AreLoadedFromTheFileIntoTheProbesOfTheSameName()
        {
            string file = Path.Combine(NewFolder(), "points.csv");
            new CoordinatePointsLoader3D
            {
                PointNames = new[] { "P2", "P9", "P1" },
                PointCoordinatesMm = new[] { new DoublePoint(4, 5, 6), new DoublePoint(7, 8, 9), new DoublePoint(1, 2, 3) }
            }.SaveCsvFile(file);

            using (var dialog = Windows.CreateWindow<IProbeCoordinatesView>(WindowId.CreateDefaultByType<IProbeCoordinatesView>()))
            {
                dialog.AddPointProbes(new[] { "P1", "P2" });
                User.At<Form>(form =>
                {
                    User.ChoosesFile(file);
                    User.All<ToolStrip>(form).SelectMany(strip => strip.Items.Cast<ToolStripItem>()).Single(item => item.Name == "_loadBtn").PerformClick();
                    User.Find<Button>(form, "_defineBtn").PerformClick();
                }, form => form is IProbeCoordinatesView);

                Assert.That(dialog.ShowModal(), Is.EqualTo(EnhancedDialogResult.Ok), string.Join(" | ", User.Errors.Concat(Messages)));
                var data = dialog.GetCoordinateData();
                // The file's other points join as rows of their own.
                Assert.That(data.Select(pair => pair.Name), Is.EqualTo(new[] { "P1", "P2", "P9" }));
                Assert.That(data.Select(pair => new[] { pair.Coordinates.X, pair.Coordinates.Y, pair.Coordinates.Z }),
                    Is.EqualTo(new[] { new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 }, new double[] { 7, 8, 9 } }));
            }
        }

        /// <summary>
        /// The point filtering panel over an open project: the filter type that the user picks reaches the settings.
        /// </summary>
        [Test]
        public void PointFilterType_PickedInThePanel_IsStoredInTheSettings()
        {
            var domain = StartDomain(10, SaveImages(Speckle(), Speckle(1)));
            OpenInUi(Track(domain.Create(Path.Combine(NewFolder(), "live.mpr"), SceneGroupConfigType.Mono)));
            var panel = new PointFilteringPanel { Dock = DockStyle.Fill };
            ShowInMainWindowPlace(panel);

            User.Find<ComboBox>(panel, "_filterTypeCmb").SelectedItem = FilterType.GaussianSmoothing;

            Assert.That(SettingsLocator.Instance.GetSettings<ComputationSettings>().PointFilteringParameters.FilterType,
                Is.EqualTo(FilterType.GaussianSmoothing), string.Join(" | ", Messages));
        }
    }
}
