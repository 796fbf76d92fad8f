using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Vibrography;
using EvraRen.Domain.Repository.Import;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.Presenter.Tests
{
    [TestFixture]
    public class ToolTests : PresenterFixture
    {
        /// <summary>
        /// The batch recomputation opens each project of its list and, behind the licence check (the licensed
        /// feature Recompute), reports that it could not recompute it, and that the missing one would not load; over
        /// a computed project whose speckle image swings at 2.5 Hz (40 frames at 20 fps), the vibrography tool finds
        /// the probe's spectrum peak at 2.5 Hz; the measured-data import tool shows the project's series and takes
        /// the ranges with which the main window imports the CSV's forces into the frames.
        /// </summary>
        [Test]
        public void BatchRecomputationVibrographySpectrumAndMeasuredDataImport()
        {
            Views.Define<IMonoSceneView>(() => new IView[] { Views.Fake<IMonoSceneView>() });
            Views.Define<ICameraView>(() => new IView[] { Views.Fake<ICameraView>() });
            string project = WriteProject((SceneGroupConfigType.Mono, new[] { SaveImages(Speckle(), Speckle(1)) }));
            string missing = Path.Combine(NewFolder(), "missing.mpr");
            IList<string> errors = null;
            Services.BatchRecomputationService.RecomputationFinished += (sender, e) => errors = e.Errors;
            Services.BatchRecomputationService.Start(new[] { project, missing });
            WaitFor(() => errors != null, 30000);
            Assert.That(errors, Has.Count.EqualTo(2));
            Assert.That(errors[0], Does.StartWith("project: "));
            Assert.That(errors[1], Does.EndWith(missing + "."));
            Services.ProjectManager.AbsoluteCloseProjectIfAny();

            var frames = Enumerable.Range(0, 40).Select(i => Speckle(2 - 1.5 * Math.Cos(2 * Math.PI * 2.5 * i / 20))).ToArray();
            OpenImportedProject(20, 80, 60, frames);
            Recompute();
            var tool = Views.Fake<IVibrographyToolView>(Views.Creates<VibrographyPresenter>());
            GraphDataUnitBase[] units = null;
            tool.When(t => t.AddGraphSeriesSelectorItems(Arg.Any<GraphDataUnitBase[]>())).Do(c => units = c.Arg<GraphDataUnitBase[]>());
            FftResults spectrum = null;
            tool.When(t => t.AddVibrographyData(Arg.Any<FftResults>())).Do(c => spectrum = c.Arg<FftResults>());
            Views.Define<IVibrographyToolView>(() => new IView[] { tool, Views.Fake<IVibrographyCanvasesPanelView>(),
                Views.Fake<IVibrographyCampbellDiagramView>(), Views.Fake<IVibrographySignalInfoGraphView>() });
            Views.Load(Views.CreateStandaloneWindow<IVibrographyToolView>(WindowId.CreateDefaultByType<IWindowView>()));
            var probe = units.Single(u => u is PrimitiveGraphDataUnit);
            Assert.That(Views.Presenter<VibrographyPresenter>().PerformFftAndShowData(probe), Is.True, string.Join("\n", Messages));
            // The strongest above 1 Hz, clear of the mean of the displacement from the reference (1.5 mm).
            var peak = spectrum.FrequencySequence.Zip(spectrum.AmplitudeSequence, (f, a) => (f, a)).Where(p => p.f > 1).OrderBy(p => p.a).Last();
            Assert.That(peak.f, Is.EqualTo(2.5).Within(spectrum.FrequencyStep));
            Assert.That(peak.a, Is.EqualTo(1.5).Within(0.3));

            string csv = Path.Combine(NewFolder(), "forces.csv");
            File.WriteAllLines(csv, Enumerable.Range(0, 40).Select(i => (10 * i).ToString()));
            var importer = new MeasuredDataImporter(Project.FrameStorage, MeasuredQuantityType.TestingMachineLoadN);
            importer.LoadCsvFile(csv, 0, new CsvFormatter());
            var dialog = Views.Window<IMeasuredDataImportToolView>(Views.Creates<MeasuredDataImportToolPresenter>());
            Views.OnModal<IMeasuredDataImportToolView>(view =>
            {
                var importTool = Views.Presenter<MeasuredDataImportToolPresenter>();
                importTool.ShowGraphData(probe.SeriesIdentifier);
                Assert.That(importTool.CheckReferenceIndexInRange(0, 39), Is.True);
                view.ModalData = new MeasuredDataImportParams { MeasuredDataEndIndex = 39, ImportedDataEndIndex = 39 };
                return EnhancedDialogResult.Ok;
            });
            var id = WindowId.CreateDefaultByType<IWindowView>();
            Assert.That(Services.ViewFactory.CreateWindow<IMeasuredDataImportToolView>(id).ShowModal(), Is.EqualTo(EnhancedDialogResult.Ok));
            dialog.Received().AddMeasuredData(probe.SeriesIdentifier.ToString(), Arg.Is<double[]>(t => t.Length == 40 && t[39] > 1.9),
                Arg.Is<double[]>(d => d.Length == 40));
            importer.ImportData(dialog.ModalData);
            Project.InvalidateMeasuredGraphData();
            Assert.That(Project.GetGraphData(7).GetMeasuredGraphDataUnit(MeasuredQuantityType.TestingMachineLoadN).DataValue, Is.EqualTo(70));
        }
    }
}
