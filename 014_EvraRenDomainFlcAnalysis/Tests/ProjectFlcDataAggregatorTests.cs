/*
 * Checks that the project FLC aggregator turns each cross section of several projects into one FLC
 * point, groups the points by geometry with mean and population deviation, replaces or removes a
 * project's entries, and writes everything to CSV. Each test works in a fresh temporary folder.
 * MakeProject imports two blank frames, lays a grid area and writes the strains of synthetic
 * necked sections onto its points at frame 1. AggregateThreeProjects feeds three such projects to
 * one aggregator. Every project made is kept so the teardown can dispose it before the folder is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.FlcAnalysis.ProjectAggregation;
using EvraRen.Domain.FlcAnalysis.Regression;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.FlcAnalysis.Tests
{
    [TestFixture]
    public class ProjectFlcDataAggregatorTests
    {
        /// <summary>
        /// Must equal the sample count of FlcAnalyzerTests.MakeNeckedSection (49 positions, 0 to 24
        /// mm by 0.5 mm), since each of its positions becomes one grid point.
        /// </summary>
        private const int SectionLength = 49;
        private string _dir;
        /// <summary>
        /// NUnit keeps one fixture instance for all tests, so this list is emptied in the teardown
        /// after its projects are disposed.
        /// </summary>
        private readonly List<ProjectStorage> _projects = new List<ProjectStorage>();

        [SetUp]
        public void MakeFolder()
        {
            // A new folder per test, named with a GUID, so the images, project paths and CSV of
            // one test never meet those of another.
            _dir = Path.Combine(Path.GetTempPath(), "FlcAggregatorTests" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
        }

        [TearDown]
        public void RemoveFolder()
        {
            _projects.ForEach(project => project.Dispose());
            _projects.Clear();
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// A project imported from two blank frames, with a grid area on the reference and, at the time slice mark
        /// (frame 1), computed strains: section k runs over grid points 49 k .. 49 k + 48 with the strains of
        /// <paramref name="sections"/>[k]. Returns the FLC storage with one path per section.
        /// </summary>
        private ProjectStorage MakeProject(string name, int geometryMm, out FlcStorage flcStorage, params FlcCrossSectionData[] sections)
        {
            // Two frame files per project, prefixed with the project name so several projects can
            // share the folder.
            string[] files = Enumerable.Range(0, 2).Select(i => Path.Combine(_dir, $"{name}_{i}.png")).ToArray();
            foreach (string file in files)
            {
                using (var bitmap = new Bitmap(64, 48))
                    bitmap.Save(file);
            }
            // A mono scene group with one imported camera whose source lists both frame paths, one
            // per line.
            var config = new SceneGroupConfig(SceneGroupConfigType.Mono);
            config.AddImportedCamera(string.Join(Environment.NewLine, files));
            // The project as the domain's import makes it: the program reaches this constructor through the project
            // manager, which then saves the project and so needs a licence; the test calls it directly. The project
            // stays in memory, as a save writes computed data only under a licence (DisplacementCalibration).
            var constructor = typeof(ProjectStorage).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { typeof(string), typeof(PresentationSettings), typeof(ComputationSettings), typeof(SceneSetup), typeof(DataImporter), typeof(bool) }, null);
            // The project's path is name.evr in the test folder, and its scene setup holds only
            // the group made above.
            var project = (ProjectStorage)constructor.Invoke(new object[] { Path.Combine(_dir, name + ".evr"), new PresentationSettings(),
                new ComputationSettings(), new SceneSetup(new[] { config }), new DataImporter(new FpsTimestampProvider(10)), false });

            ReferenceTrackedData reference = project.SceneStorages[0].CameraStorages[0].ReferenceData;
            // Grid area rectangle from (2, 2) to (60, 45), inside the 64 x 48 frames: the first
            // corner opens polygon 0 and the loop adds the other three.
            reference.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(2, 2), 1);
            foreach (var vertex in new[] { new DoublePoint(60, 2), new DoublePoint(60, 45), new DoublePoint(2, 45) })
                reference.PolygonalAreaModifier.AddVertex(PrimitiveType.GridArea, 0, vertex);
            reference.PolygonalAreaModifier.SetGridSpacing(PrimitiveType.GridArea, 0, 2);
            // As the computation leaves them: the value types of the grid in its global ranges, the strains at frame 1.
            foreach (GraphDataValueType type in GraphDataValueTypeExtensions.FlcStrains)
                reference.GetGridArea().GlobalRanges.Add(type, new RangeF(-1, 1));

            var computed = new RealTrackedData(reference, DeformedPrimitiveCategory.CopiedImagePrimitive);
            DeformedGridArea area = computed.GetGridArea();
            // One strain slot per grid point, and points beyond the sections keep null strains.
            // The area needs at least 49 points per section, or the writes below go out of range.
            var major = new double?[area.GridPoints.Length];
            var minor = new double?[area.GridPoints.Length];
            var paths = new List<ISelectedPath>();
            for (int k = 0; k < sections.Length; k++)
            {
                var points = new List<ISelectedPoint>();
                for (int j = 0; j < SectionLength; j++)
                {
                    int id = k * SectionLength + j;
                    // Sections lie 5 apart in y (section 1 at y = 5), so each path runs along x
                    // through the section's sample positions.
                    area.GridPoints[id] = new DoublePoint(sections[k].Positions[j], 5.0 * k, 0);
                    major[id] = sections[k].MajorTrueStrains[j];
                    minor[id] = sections[k].MinorTrueStrains[j];
                    // Each selected point is that single grid point, with factor 1.
                    points.Add(new SelectedPoint(new[] { id }, new[] { 1f }));
                }
                // Paths are named by letter from their index: k = 0 gives "A" and k = 1 gives "B",
                // the section names the assertions expect.
                paths.Add(new SelectedPath(points, ((char)('A' + k)).ToString()));
            }
            area.Values.Add(GraphDataValueType.StrainE1, major);
            area.Values.Add(GraphDataValueType.StrainE2, minor);
            // The strains are stored for frame 1, and the time slice mark is set to that same
            // frame.
            project.SetSceneComputedData(1, new[] { computed });
            project.TimeSliceMark = 1;

            // Kept so that RemoveFolder disposes it.
            _projects.Add(project);
            flcStorage = new FlcStorage { GeometryMm = geometryMm, SelectedPaths = paths };
            return project;
        }

        /// <summary>
        /// P1 and P2 at geometry 50 mm (P2's section B switched off), P3 at 20 mm with a section that has no neck.
        /// </summary>
        private ProjectFlcDataAggregator AggregateThreeProjects(out FlcResult[] results)
        {
            var aggregator = new ProjectFlcDataAggregator();
            // P1's two sections peak at 0.25 and 0.2, and P2's at 0.3 and 0.4.
            var p1 = MakeProject("P1", 50, out FlcStorage flc1, FlcAnalyzerTests.MakeNeckedSection(0.25), FlcAnalyzerTests.MakeNeckedSection(0.2));
            var p2 = MakeProject("P2", 50, out FlcStorage flc2, FlcAnalyzerTests.MakeNeckedSection(0.3), FlcAnalyzerTests.MakeNeckedSection(0.4));
            // Switches off P2's second path, so section B stays listed with Enabled false but is
            // left out of the geometry statistics.
            flc2.PathFlags[1] = false;
            var neck = FlcAnalyzerTests.MakeNeckedSection();
            // A major strain of 0.1 + x / 100 rises all along the section, so its maximum sits at
            // the end (0.34 at 24 mm) and no crack can be placed.
            var rising = new FlcCrossSectionData(neck.Positions, neck.Positions.Select(x => (double?)(0.1 + x / 100)).ToList(), neck.MinorTrueStrains);
            var p3 = MakeProject("P3", 20, out FlcStorage flc3, rising);
            // Results come back in the order the projects are added.
            results = new[] { aggregator.AddOrUpdateProjectStorage(p1, flc1), aggregator.AddOrUpdateProjectStorage(p2, flc2), aggregator.AddOrUpdateProjectStorage(p3, flc3) };
            return aggregator;
        }

        [Test]
        public void AddOrUpdateProjectStorage_GivesTheFlcPointsOfEachSectionAndTheirStatisticsPerGeometry()
        {
            var aggregator = AggregateThreeProjects(out FlcResult[] results);

            Assert.That(results.Select(r => r.Result), Is.EqualTo(new[] { FlcAnalysisResult.Ok, FlcAnalysisResult.Ok, FlcAnalysisResult.FailedToComputeCrackPosition }));
            // The failure is pinned to P3's only path, named A.
            Assert.That(results[2].NameOfFaultingCrossSection, Is.EqualTo("A"));
            // One entry per section, and a placeholder without strains for the project that failed.
            Assert.That(aggregator.ProjectFlcData.Select(d => $"{d.Description.ProjectName}{d.Description.SectionName} {d.GeometryMm} {d.Enabled}"),
                Is.EqualTo(new[] { "P1A 50 True", "P1B 50 True", "P2A 50 True", "P2B 50 False", "P3 20 True" }));
            // Each section's point is its neck-free peak and minus half of it. The failed project
            // has no point.
            Assert.That(aggregator.ProjectFlcData.Select(d => d.E1Max), Is.EqualTo(new double?[] { 0.25, 0.2, 0.3, 0.4, null }).Within(1e-9));
            Assert.That(aggregator.ProjectFlcData.Select(d => d.E2Min), Is.EqualTo(new double?[] { -0.125, -0.1, -0.15, -0.2, null }).Within(1e-9));
            Assert.That(aggregator.AggregatedProjectCount, Is.EqualTo(3));

            // Mean and (population) deviation of the enabled sections; the group without values comes first.
            var groups = aggregator.GetGroupedPointsByGeometry();
            // A group's project names are joined with commas, one per section, the disabled P2B
            // included.
            Assert.That(groups.Select(g => $"{g.GeometryMm} {g.Description.ProjectName}"), Is.EqualTo(new[] { "20 P3", "50 P1,P1,P2,P2" }));
            Assert.That(groups[0].E1Max, Is.Null);
            // The enabled E1 values 0.25, 0.2 and 0.3 have mean 0.25. Their deviations 0, -0.05
            // and 0.05 square to a sum of 0.005, divided by 3 as a population, which gives
            // sqrt(0.005 / 3). E2 is minus half of E1 in every section, so its mean is -0.125 and
            // its deviation is half as large.
            Assert.That(new[] { groups[1].E1Max, groups[1].E2Min, groups[1].StdDevE1, groups[1].StdDevE2 },
                Is.EqualTo(new double?[] { 0.25, -0.125, Math.Sqrt(0.005 / 3), Math.Sqrt(0.005 / 3) / 2 }).Within(1e-9));
        }

        [Test]
        public void AddOrUpdateProjectStorage_ReplacesAProjectsEntries_AndClearProjectDataIfAnyRemovesThem()
        {
            var aggregator = AggregateThreeProjects(out _);
            // A new P1 at geometry 20, with one section peaking at 0.35, sharing its name with the
            // first P1.
            var p1 = MakeProject("P1", 20, out FlcStorage flc1, FlcAnalyzerTests.MakeNeckedSection(0.35));

            aggregator.AddOrUpdateProjectStorage(p1, flc1);
            aggregator.ClearProjectDataIfAny("P2");

            // Both old P1 entries and P2's two are gone; P3 keeps its place and the new P1 entry
            // follows it.
            Assert.That(aggregator.ProjectFlcData.Select(d => $"{d.Description.ProjectName}{d.Description.SectionName} {d.GeometryMm}"), Is.EqualTo(new[] { "P3 20", "P1A 20" }));
            Assert.That(aggregator.ProjectFlcData[1].E1Max, Is.EqualTo(0.35).Within(1e-9));
            // P3 and the new P1.
            Assert.That(aggregator.AggregatedProjectCount, Is.EqualTo(2));
        }

        [Test]
        public void ExportToCsvFile_WritesEachSectionWithItsProjectAndGeometryStatistics()
        {
            var aggregator = AggregateThreeProjects(out _);
            string file = Path.Combine(_dir, "flc.csv");
            var formatter = new CsvFormatter();

            // The file is read only after the exporter is disposed at the end of the using.
            using (var exporter = new CsvStreamExporter(file, formatter))
                aggregator.ExportToCsvFile(exporter);

            // Lines are split with the same formatter that wrote them.
            var rows = File.ReadAllLines(file).Select(line => formatter.Split(line).ToArray()).ToArray();
            Assert.That(rows.Select(row => row.Length), Is.All.EqualTo(13));
            // A header row, then one row per entry: P1A, P1B, P2A, P2B, P3.
            Assert.That(rows.Length, Is.EqualTo(6));
            // The header has a name in every column.
            Assert.That(rows[0], Is.All.Not.Empty);
            // P1's section B: its point, P1's mean and deviation, geometry 50's mean and deviation, then the names.
            Assert.That(rows[2].Take(10).Select(double.Parse),
                Is.EqualTo(new[] { 0.2, -0.1, 0.225, -0.1125, 0.025, 0.0125, 0.25, -0.125, Math.Sqrt(0.005 / 3), Math.Sqrt(0.005 / 3) / 2 }).Within(1e-9));
            // In the numbers above, P1's mean is (0.25 + 0.2) / 2 = 0.225 with population
            // deviation 0.025, and E2 halves both. The last three cells are geometry, project and
            // section as text.
            Assert.That(rows[2].Skip(10), Is.EqualTo(new[] { "50", "P1", "B" }));
            // The failed P3 row leaves every numeric cell and the section name empty, keeping only
            // geometry and project.
            Assert.That(rows[5], Is.EqualTo(new[] { "", "", "", "", "", "", "", "", "", "", "20", "P3", "" }));
        }
    }
}
