/*
 * Checks that a grid area, recomputed over three frames that are each stretched further along x,
 * is exported correctly to CSV, HDF5 and VTK. The test builds a project and draws a rectangular
 * grid area with Exx strain selected. It recomputes the frames and looks up the series names of
 * frame time and average strain. It writes both series to CSV and HDF5 and reads each file back,
 * then writes the area's mesh for every frame to VTK. The HDF5 file is read through direct native
 * calls in ReadHdf5, which opens the file, data set and type, reads, and then closes them in
 * reverse order.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Export;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;
using NUnit.Framework;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// Graph data exported to CSV and HDF5 (read back through the HDF5 library), an area's mesh to VTK.
    /// </summary>
    [TestFixture]
    public class ExportTests : DomainFixture
    {
        /// <summary>
        /// Every DllImport below binds to this shared object, so the test can only run where it can
        /// be loaded.
        /// </summary>
        private const string Hdf5 = "libhdf5_serial.so.103";

        /// <summary>
        /// Handles are passed as long ids, and HDF5 returns a negative id or status on failure,
        /// which is why ReadHdf5 compares results with zero.
        /// </summary>
        [DllImport(Hdf5)] private static extern int H5open();
        [DllImport(Hdf5)] private static extern long H5Fopen(string name, uint flags, long fapl);
        [DllImport(Hdf5)] private static extern long H5Dopen2(long file, string name, long dapl);
        [DllImport(Hdf5)] private static extern long H5Dget_type(long dataSet);
        [DllImport(Hdf5)] private static extern int H5Dread(long dataSet, long memType, long memSpace, long fileSpace, long xfer, [Out] VarLength[] buffer);
        [DllImport(Hdf5)] private static extern int H5Dclose(long dataSet);
        [DllImport(Hdf5)] private static extern int H5Tclose(long type);
        [DllImport(Hdf5)] private static extern int H5Fclose(long file);

        /// <summary>
        /// Matches HDF5's variable-length element, a length followed by a data pointer, in
        /// declaration order, so H5Dread can fill an array of these directly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct VarLength
        {
            public UIntPtr Length;
            public IntPtr Pointer;
        }

        /// <summary>
        /// Reads a data set of variable-length doubles (an empty entry stands for no value) with the file's own type.
        /// </summary>
        private static double?[] ReadHdf5(string path, string dataSetName, int count)
        {
            // Opens the library before any other call; flag 0 opens the file read-only and the
            // property-list arguments of 0 select the defaults.
            H5open();
            long file = H5Fopen(path, 0 /* read only */, 0);
            long dataSet = H5Dopen2(file, dataSetName, 0);
            // A missing data set gives a negative id; the data set name is the assertion message,
            // so the failing series shows in the report.
            Assert.That(dataSet, Is.GreaterThanOrEqualTo(0), dataSetName);
            // Reading with the data set's own type as the memory type fills each element as
            // stored; count must match the number of elements, since it sizes the buffer.
            long type = H5Dget_type(dataSet);
            var buffer = new VarLength[count];
            Assert.That(H5Dread(dataSet, type, 0, 0, 0, buffer), Is.GreaterThanOrEqualTo(0));
            // Closed in reverse order of opening: type, then data set, then file.
            H5Tclose(type);
            H5Dclose(dataSet);
            H5Fclose(file);
            // An element of length zero becomes null; otherwise only the first double behind its
            // pointer is read, so each element counts as one value or none.
            return buffer.Select(item => item.Length == UIntPtr.Zero ? (double?)null : Marshal.PtrToStructure<double>(item.Pointer)).ToArray();
        }

        [Test]
        public void GraphDataAndAreaMeshAreExported()
        {
            var domain = StartDomain(5, SaveImages(Speckle(), Speckle(1)));
            // Three frames imported at 2 per second give frame times of 0, 0.5 and 1.0 s, which
            // the CSV and HDF5 time checks expect.
            var services = ImportProject(domain, 2, Speckle(), Speckle(scaleX: 1.01), Speckle(scaleX: 1.02));
            ProjectStorage storage = services.ProjectStorage;
            var reference = storage.SceneStorages[0].CameraStorages[0].ReferenceData;
            // A new grid area component whose vertices are then moved onto an 80 by 60 px
            // rectangle from (40, 30) to (120, 90).
            reference.PolygonalAreaModifier.AddPolygonComponent(PrimitiveType.GridArea, new DoublePoint(40, 30), 4);
            reference.PolygonalAreaModifier.MoveVertices(PrimitiveType.GridArea, 0,
                new[] { new DoublePoint(40, 30), new DoublePoint(120, 30), new DoublePoint(120, 90), new DoublePoint(40, 90) });
            var area = reference.GetGridArea();
            area.SelectedValueTypes.Add(GraphDataValueType.StrainExx);
            // Starts a recomputation and blocks until the manager reports RecomputeStopped, so the
            // graph data read below are complete.
            WaitFor(services.TestManager, DomainTestState.RecomputeStopped, () => services.TestManager.StartRecomputation(false, false));

            var referenceGraph = storage.GetReferenceGraphData(ExternalDataBackstopType.None);
            string time = referenceGraph.GetMeasuredGraphDataUnit(MeasuredQuantityType.FrameRelativeTimeSeconds).SeriesName;
            string strain = referenceGraph.GetPrimitiveGraphDataUnits(area.Name, GraphDataValueType.StrainExx)
                .Single(u => u.StatisticalSelectorType == GraphDataSelectorType.Average).SeriesName;
            // Expected xx strain 0.5·(λ² − 1) for stretches 1, 1.01 and 1.02: 0, 0.01005 and
            // 0.0202, checked within 0.002.
            double[] strains = { 0, 0.5 * (1.01 * 1.01 - 1), 0.5 * (1.02 * 1.02 - 1) };
            string folder = NewFolder();

            string csv = Path.Combine(folder, "graph.csv");
            // With IncludeFrameInfo off, the file holds only the two requested columns, so the
            // header row is exactly the two series names.
            new CsvDataExporter(storage).ExportGraphDataToCsv(new[] { time, strain }, csv, new GraphDataCsvExportParameters { IncludeFrameInfo = false });
            string[][] rows = File.ReadAllLines(csv).Select(line => line.Split(',')).ToArray();
            Assert.That(rows[0], Is.EqualTo(new[] { time.Trim(), strain.Trim() }));
            // Parsed with the invariant culture, so the default export must write a point as
            // decimal separator.
            Assert.That(rows.Skip(1).Select(r => double.Parse(r[0], System.Globalization.CultureInfo.InvariantCulture)), Is.EqualTo(new[] { 0, 0.5, 1.0 }).Within(1e-6));
            Assert.That(rows.Skip(1).Select(r => double.Parse(r[1], System.Globalization.CultureInfo.InvariantCulture)), Is.EqualTo(strains).Within(0.002));

            // An export that fails puts the process's decimal separator back.
            string separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // The "missing" folder is never created, so writing fails with an IOException;
            // Assert.Catch also accepts the derived DirectoryNotFoundException.
            string unwritable = Path.Combine(folder, "missing", "graph.csv");
            Assert.Catch<IOException>(() => new CsvDataExporter(storage).ExportGraphDataToCsv(new[] { time }, unwritable,
                new GraphDataCsvExportParameters { DecimalSeparator = DecimalSeparator.Comma }));
            // Each failing export is given a comma separator, which differs from the default
            // point, so a separator left set by either one would show in the check below.
            Assert.Catch<IOException>(() => new CsvDataExporter(storage).ExportAreaSectionsDataToCsv(new string[0], unwritable,
                new AreaSectionsCsvExportParameters { DecimalSeparator = DecimalSeparator.Comma }));
            Assert.That(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, Is.EqualTo(separator));

            string h5 = Path.Combine(folder, "graph.h5");
            new Hdf5DataExporter(storage).ExportGraphDataToHdf5(new[] { time, strain }, h5, new Hdf5ExportParameters { IncludeFrameInfo = false });
            // The HDF5 data set name is the trimmed series name with '/' turned into '\' and '.'
            // into ','; a '/' would otherwise act as an HDF5 group separator. The count 3 is one
            // value per frame.
            Assert.That(ReadHdf5(h5, "/" + time.Trim().Replace('/', '\\').Replace('.', ','), 3), Is.EqualTo(new[] { 0, 0.5, 1.0 }).Within(1e-9));
            Assert.That(ReadHdf5(h5, "/" + strain.Trim().Replace('/', '\\').Replace('.', ','), 3), Is.EqualTo(strains).Within(0.002));

            string vtk = Path.Combine(folder, "mesh.vtk");
            // EntireRange writes one file per frame; the test reads mesh_0003.vtk as the mesh of
            // the third and last frame.
            new MeshDataExporter(storage).ExportAreaToVtk(area.Name, vtk, new AreaDataVtkExportParameters { SourceType = AreaExportSourceType.EntireRange });
            VtkModel last = new VtkParser().Parse(Path.Combine(folder, "mesh_0003.vtk"));
            // The mesh has one point per grid point, and its x extent equals the reference grid's
            // extent times the 1.02 stretch, within 0.5 px.
            Assert.That(last.Points.Count, Is.EqualTo(area.GridPoints.Length));
            Assert.That(last.Triangles.Count, Is.GreaterThan(0));
            Assert.That(last.Points.Max(p => p.X) - last.Points.Min(p => p.X), Is.EqualTo(1.02 * (area.GridPoints.Max(p => p.X) - area.GridPoints.Min(p => p.X))).Within(0.5));
        }
    }
}
