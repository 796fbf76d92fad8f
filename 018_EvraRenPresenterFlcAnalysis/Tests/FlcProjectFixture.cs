using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.Tests;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.FlcAnalysis.Tests
{
    /// <summary>
    /// Folders of FLC Analysis projects as the tests of 018 and of the program (002) analyse them, over part 006's
    /// fixture.
    /// </summary>
    public abstract class FlcProjectFixture : DomainFixture
    {
        protected const int SectionLength = 49;

        /// <summary>
        /// As 014's tests: a uniaxial section every 0.5 mm over 0..24 mm whose major strain has a neck at 12 mm on a
        /// curve that gives the FLC point (peak, -peak / 2).
        /// </summary>
        protected static double?[] Necked(double peak) => Enumerable.Range(0, SectionLength).Select(i => i * 0.5)
            .Select(x => (double?)(1 / (1 / peak + 0.05 * (x - 12) * (x - 12)) + 0.15 * Math.Max(0, 1 - Math.Abs(x - 12) / 3))).ToArray();

        /// <summary>
        /// A project imported from three frames, with a grid area and, at the time slice mark (frame 1), the strains of
        /// one section per peak: section k runs over grid points 49 k .. 49 k + 48. The project is written as
        /// SaveProject writes it and its computed data as the scene's save writes it (both need a licence the tests do
        /// not have); its FLC storage holds the sections and the geometry.
        /// </summary>
        internal void MakeProject(Domain domain, string folder, string name, int geometryMm, params double[] peaks)
        {
            string images = SaveImages(Speckle(), Speckle(1), Speckle(2));
            var config = new SceneGroupConfig(SceneGroupConfigType.Mono);
            config.AddImportedCamera(string.Join(Environment.NewLine, Directory.GetFiles(images).OrderBy(f => f)));
            string path = Path.Combine(folder, name + ".mpr");
            using (var services = domain.Factory.CreateImported(path, new PresentationSettings(), new ComputationSettings(),
                       new SceneSetup(new[] { config }), new DataImporter(new FpsTimestampProvider(10)), false))
            {
                ProjectStorage project = services.ProjectStorage;
                ReferenceTrackedData reference = project.SceneStorages[0].CameraStorages[0].ReferenceData;
                reference.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(2, 2), 1);
                foreach (var vertex in new[] { new DoublePoint(150, 2), new DoublePoint(150, 110), new DoublePoint(2, 110) })
                    reference.PolygonalAreaModifier.AddVertex(PrimitiveType.GridArea, 0, vertex);
                reference.PolygonalAreaModifier.SetGridSpacing(PrimitiveType.GridArea, 0, 4);
                foreach (GraphDataValueType type in GraphDataValueTypeExtensions.FlcStrains)
                    reference.GetGridArea().GlobalRanges.Add(type, new RangeF(-1, 1));

                var scene = new RealTrackedData(reference, DeformedPrimitiveCategory.CopiedImagePrimitive);
                DeformedGridArea area = scene.GetGridArea();
                var major = new double?[area.GridPoints.Length];
                var paths = new List<ISelectedPath>();
                for (int k = 0; k < peaks.Length; k++)
                {
                    double?[] section = Necked(peaks[k]);
                    for (int j = 0; j < SectionLength; j++)
                    {
                        area.GridPoints[k * SectionLength + j] = new DoublePoint(j * 0.5, 5.0 * k, 0);
                        major[k * SectionLength + j] = section[j];
                    }
                    paths.Add(new SelectedPath(Enumerable.Range(k * SectionLength, SectionLength)
                        .Select(id => (ISelectedPoint)new SelectedPoint(new[] { id }, new[] { 1f })).ToList(), ((char)('A' + k)).ToString()));
                }
                area.Values.Add(GraphDataValueType.StrainE1, major);
                area.Values.Add(GraphDataValueType.StrainE2, major.Select(e1 => -e1 / 2).ToArray());
                var image = new ImageTrackedData(reference, DeformedPrimitiveCategory.CopiedImagePrimitive);
                project.SetAllComputedData(1, new[] { new SceneComputedData(new[] { image }, scene) }, new CountedRef<CameraFrameData>[0], false);
                project.TimeSliceMark = 1;

                string xml = Path.GetTempFileName();
                ObjectSerializer<ProjectStorage>.Serialize(xml, project, false);
                using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                    zip.CreateEntryFromFile(xml, name + ".xml");
                File.Delete(xml);
                var sceneStorage = (SceneStorage)project.SceneStorages[0];
                new ComputedDataSerializer(sceneStorage.FilePaths).SaveComputedDataFile(sceneStorage.ComputedData.ToList(),
                    new[] { sceneStorage.CameraStorages[0].ComputedImageData.ToList() },
                    reference.GetPrimitivesOfType<ReferencePolygonalArea>());
                ObjectSerializer<FlcStorage>.Serialize(project.FilePaths.FlcXmlFilePath, new FlcStorage { GeometryMm = geometryMm, SelectedPaths = paths });
            }
            UniqueNameRegister.Instance.Reset();
        }
    }
}
