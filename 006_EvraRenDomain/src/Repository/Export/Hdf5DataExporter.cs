/*
 * Writes project measurement data into HDF5 files: a chosen set of graph series, or one named
 * polygonal area with its image coordinates, scene coordinates and per-point values. The public
 * entry points work out an inclusive frame range, create or truncate the target file, optionally
 * add per-frame info datasets, and then write one dataset per exported quantity. Each dataset
 * follows the same pattern: create a type, a simple dataspace and the dataset, fill a managed
 * buffer indexed by frame minus the range start, write it, then close the dataset, dataspace and
 * type. Optional or per-point values use variable-length double elements, so a missing value is
 * stored as an empty element and not as a sentinel number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using HDF5DotNet;
using EvraRen.Domain.Cameras.Properties;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Utilities;
using DataTypesProperties = EvraRen.Domain.DataTypes.Properties.DataTypes;

namespace EvraRen.Domain.Repository.Export
{
    /// <summary>
    /// All data comes from the injected project storage. The exporter has no other state, so calls
    /// do not affect each other except through the files they write.
    /// </summary>
    public class Hdf5DataExporter
    {
        /// <summary>
        /// Supplies frames, scenes, camera storages, graph data and the reference and end frame
        /// indices that define the selected range.
        /// </summary>
        private readonly ProjectStorage _projectStorage;

        public Hdf5DataExporter(ProjectStorage projectStorage)
        {
            // Rejects a null storage at construction, so the export methods can dereference it
            // without checking.
            _projectStorage = projectStorage ?? throw new ArgumentNullException(nameof(projectStorage));
        }

        /// <summary>
        /// Writes one 1-D dataset per selected series at the file root, with one entry per frame in
        /// the range. Series that the reference graph data does not contain are skipped without
        /// error, so an unmatched selection yields a file that holds at most the frame info.
        /// </summary>
        public void ExportGraphDataToHdf5(IReadOnlyList<string> selectedSeries, string filePath, Hdf5ExportParameters parameters)
        {
            if (selectedSeries == null) throw new ArgumentNullException(nameof(selectedSeries));
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException(nameof(filePath));
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));

            // With SelectedRangeOnly, the range runs between the reference and end frames, in
            // either order. For example, reference 10 and end 4 give from 10 and to 4, which the
            // swap turns into 4..10, or 7 entries. Otherwise the range covers every stored frame,
            // 0..Count-1.
            int from = parameters.SelectedRangeOnly ? _projectStorage.ReferenceFrameIndexOrNegative : 0;
            int to = parameters.SelectedRangeOnly ? _projectStorage.EndFrameIndexOrNegative : (_projectStorage.FrameStorage.Count - 1);

            // Ensures from is not greater than to, so each to - from + 1 size below is positive
            // for a non-empty range and each buffer index frameIdx - from starts at 0.
            CommonUtilities.SwapIfGreater(ref from, ref to);

            // TRUNC mode replaces any existing file at this path instead of failing, so a repeated
            // export overwrites the earlier one.
            H5FileId fileId = H5F.create(filePath, H5F.CreateMode.H5F_ACC_TRUNC);

            if (parameters.IncludeFrameInfo)
            {
                ExportFrameInfo(from, to, fileId);
            }

            // The series index is looked up once in the reference graph data and then reused for
            // every frame's graph data. This relies on each frame listing its graph data units in
            // the same order as the reference.
            var refererenceGraphData = _projectStorage.GetReferenceGraphData(ExternalDataBackstopType.None);

            foreach (var series in selectedSeries)
            {
                var graphDataIndex = refererenceGraphData.GetGraphDataIndex(true, series);
                // -1 means the reference data has no such series. The loop moves on without
                // creating a dataset for it.
                if (graphDataIndex == -1) continue;

                // Builds the dataset name by trimming the series name and replacing '/' and '.'.
                // For example, " Force a/b.x " becomes "/Force a\b,x". A '/' left in place would
                // be read by HDF5 as a group separator and would require that group to exist.
                var safeName = series.Trim();
                safeName = safeName.Replace('/', '\\');
                safeName = safeName.Replace('.', ',');

                var groupName = $"/{safeName}";

                // A variable-length double type lets a frame with no value be stored as an empty
                // element (len 0) next to frames holding a single value.
                H5DataTypeId dataType = H5T.vlenCreate(H5T.H5Type.NATIVE_DOUBLE);
                H5DataSpaceId dataspace = H5S.create_simple(1, new long[] { to - from + 1 });
                H5DataSetId dataSetId = H5D.create(fileId, groupName, dataType, dataspace);

                // Array creation zero-initialises every hvl_t, so a frame whose DataValue is null
                // stays as a null pointer with length 0, which HDF5 writes as an empty sequence.
                hvl_t[] buffer = new hvl_t[(to - from + 1)];

                for (int frameIdx = from; frameIdx <= to; frameIdx++)
                {
                    // Each frame's graph data is fetched with the same backstop setting used for
                    // the reference lookup, so the index refers to the same series list.
                    var graphDataUnit = _projectStorage.GetGraphData(frameIdx, ExternalDataBackstopType.None).GetGraphDataUnitByIndex(graphDataIndex);

                    unsafe
                    {
                        if (graphDataUnit.DataValue.HasValue)
                        {
                            // The element memory comes from the HDF5 C runtime heap, not the
                            // managed heap, so the native library can read it through the raw
                            // pointer during H5D.write.
                            buffer[frameIdx - from].p = H5CrtHeap.Allocate(new IntPtr(sizeof(double))).ToPointer();
                            buffer[frameIdx - from].len = 1;
                            double* v = (double*)buffer[frameIdx - from].p;
                            *v = graphDataUnit.DataValue.Value;
                        }
                    }
                }

                // The whole buffer is written in one call. The handles are then closed in reverse
                // order of creation before the next series starts.
                H5D.write(dataSetId, dataType, new H5Array<hvl_t>(buffer));
                H5D.close(dataSetId);
                H5S.close(dataspace);
                H5T.close(dataType);
            }


            // The file is closed only after every series dataset has been written and closed.
            H5F.close(fileId);
        }

        public void ExportAreaSectionsDataToHdf5(IReadOnlyList<string> selectedSectionNames, string filePath, AreaSectionsHdf5ExportParameters parameters)
        {
            throw new Exception("Not tested, test it first");
        }

        /// <summary>
        /// Writes a 2-D dataset of frames by path points under groupName, each cell holding either
        /// one position value or nothing. A frame is left entirely empty when its computed data,
        /// grid area or position list is null.
        /// </summary>
        private void ExportSectionPositions(int from, int to, int numPoints, H5FileId fileId, ISceneStorage sceneStorage, ISelectedPath path, string groupName)
        {
            string name = $"{groupName}/Position [mm]";

            H5DataTypeId dataType = H5T.vlenCreate(H5T.H5Type.NATIVE_DOUBLE);
            H5DataSpaceId dataspace = H5S.create_simple(2, new long[] { to - from + 1, numPoints });
            H5DataSetId dataSetId = H5D.create(fileId, name, dataType, dataspace);

            hvl_t[,] buffer = new hvl_t[(to - from + 1), numPoints];

            for (int frameIdx = from; frameIdx <= to; frameIdx++)
            {
                // A null ComputedData entry passes through the cast and is caught by the null
                // check on the next line. A non-null entry of another type makes the cast throw
                // InvalidCastException.
                var deformedData = (DeformedTrackedData)sceneStorage.ComputedData[frameIdx];
                if (deformedData == null) continue;

                var gridArea = deformedData.GetGridArea();
                if (gridArea == null) continue;

                var positions = path.GetPathPointsPositions(gridArea);
                if (positions == null) continue;

                for (int pointIdx = 0; pointIdx < numPoints; pointIdx++)
                {
                    // A position list shorter than numPoints leaves the remaining cells of that
                    // row empty. For example, numPoints 5 and 3 positions fill columns 0 to 2
                    // only.
                    if (pointIdx >= positions.Count) break;

                    unsafe
                    {
                        if (positions[pointIdx] != null)
                        {
                            buffer[frameIdx - from, pointIdx].p = H5CrtHeap.Allocate(new IntPtr(sizeof(double))).ToPointer();
                            buffer[frameIdx - from, pointIdx].len = 1;
                            double* v = (double*)buffer[frameIdx - from, pointIdx].p;
                            *v = positions[pointIdx].Value;
                        }
                    }
                }
            }

            H5D.write(dataSetId, dataType, new H5Array<hvl_t>(buffer));
            H5D.close(dataSetId);
            H5S.close(dataspace);
            H5T.close(dataType);
        }

        /// <summary>
        /// Applies the same character replacements as the graph export, without trimming. For
        /// example, "a/b.c" becomes "a\b,c".
        /// </summary>
        private static string MakeSafeHdf5Name(string name)
        {
            name = name.Replace('/', '\\');
            name = name.Replace('.', ',');
            return name;
        }

        /// <summary>
        /// Creates the group only when no link with that name exists yet, so calling it twice for
        /// the same name does not fail on the second call. The group handle is closed straight away
        /// because only the group's existence matters.
        /// </summary>
        private static void EnsureGroupExists(H5FileId fileId, string groupName)
        {
            if (H5L.Exists(fileId, groupName)) return;
            H5GroupId groupId = H5G.create(fileId, groupName);
            H5G.close(groupId);
        }

        /// <summary>
        /// Scans the frames in order and returns true at the first path position that has a value.
        /// It returns false when every frame's data, grid area or position list is null or when all
        /// positions are null, including for an empty range.
        /// </summary>
        private static bool AreaSectionHasAnyNonNullPosition(ISceneStorage sceneStorage, ISelectedPath path, int from, int to)
        {
            for (int frameIdx = from; frameIdx <= to; frameIdx++)
            {
                var deformedData = (DeformedTrackedData)sceneStorage.ComputedData[frameIdx];
                if (deformedData == null) continue;

                var gridArea = deformedData.GetGridArea();
                if (gridArea == null) continue;

                var positions = path.GetPathPointsPositions(gridArea);
                if (positions == null) continue;

                for (int i = 0; i < positions.Count; i++)
                {
                    if (positions[i].HasValue) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same early-exit scan as the position check, but over the grid area's values of one value
        /// type along the path. The null-conditional call treats a missing grid area like a missing
        /// value list.
        /// </summary>
        private static bool AreaSectionHasAnyNonNull(ISceneStorage sceneStorage, ISelectedPath path, GraphDataValueType valueType, int from, int to)
        {
            for (int frameIdx = from; frameIdx <= to; frameIdx++)
            {
                var deformedData = (DeformedTrackedData)sceneStorage.ComputedData[frameIdx];
                if (deformedData == null) continue;

                var gridArea = deformedData.GetGridArea();
                var values = gridArea?.GetValues(path, valueType);
                if (values == null) continue;

                foreach (var v in values)
                {
                    if (v.HasValue) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes image coordinates, scene coordinates and one dataset per selected value type for
        /// the named area. Each is written for the first scene whose first camera's reference data
        /// contains a primitive with that name.
        /// </summary>
        public void ExportAreaToHdf5(string selectedAreaName, string filePath, Hdf5ExportParameters parameters)
        {
            if (selectedAreaName == null) throw new ArgumentNullException(nameof(selectedAreaName));

            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException(nameof(filePath));

            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            // Same range rule as the graph export: between the reference and end frames when
            // SelectedRangeOnly is set, otherwise every stored frame, swapped below into ascending
            // order.
            int from =
                 parameters.SelectedRangeOnly ? _projectStorage.ReferenceFrameIndexOrNegative : 0;

            int to =
                parameters.SelectedRangeOnly ? _projectStorage.EndFrameIndexOrNegative : (_projectStorage.FrameStorage.Count - 1);

            CommonUtilities.SwapIfGreater(ref from, ref to);

            H5FileId fileId = H5F.create(filePath, H5F.CreateMode.H5F_ACC_TRUNC);

            if (parameters.IncludeFrameInfo)
            {
                ExportFrameInfo(from, to, fileId);
            }

            // Scenes are searched in storage order, and the loop breaks after the first scene that
            // contains the area.
            foreach (var sceneStorage in _projectStorage.SceneStorages)
            {
                // The area is located by name in the first camera's reference primitives. Its
                // position in that list is then used as the index into every camera's and the
                // scene's computed primitives, which must therefore share the same order. A scene
                // with no camera storages makes this indexer fail.
                var primitives = sceneStorage.CameraStorages[0].ReferenceData.AllPrimitives.ToList();
                var index =
                    primitives.FindIndex(item => item.Name == selectedAreaName);

                if (index != -1)
                {
                    // The primitive found by name must be a ReferencePolygonalArea. Any other
                    // primitive type with that name makes the cast throw.
                    ReferencePolygonalArea polygonalArea = (ReferencePolygonalArea)primitives[index];

                    for (int cameraStorageIdx = 0; cameraStorageIdx < sceneStorage.CameraStorages.Count; cameraStorageIdx++)
                    {
                        // Writes one image-coordinate dataset per camera. The camera index is
                        // added to the name only when the scene has more than one camera: with two
                        // cameras the names end in "(Camera 0)" and "(Camera 1)", while a single
                        // camera gets the plain name.
                        ExportAreaImageCoordinates(from, to, polygonalArea.GridPoints.Length,
                            fileId, sceneStorage.CameraStorages[cameraStorageIdx],
                            sceneStorage.CameraStorages.Count > 1 ? (int?)cameraStorageIdx : null,
                            index);
                    }

                    // Stereo scenes store X, Y and Z per point; any other scene stores X and Y
                    // only.
                    ExportAreaSceneCoordinates(from, to, polygonalArea.GridPoints.Length,
                        fileId, sceneStorage, index,
                        sceneStorage is IStereoStorage ? 3 : 2);

                    foreach (var valueType in polygonalArea.SelectedValueTypes)
                    {
                        // Value-type datasets go to the file root under a name built from the
                        // description and quantity. Only one scene is written, so each name is
                        // created once.
                        var name = $"{valueType.GetDescription()} {valueType.GetValueQuantityDescription()}";

                        H5DataTypeId dataType = H5T.vlenCreate(H5T.H5Type.NATIVE_DOUBLE);
                        // Rows are frames in the range and columns are the reference area's grid
                        // points. For example, frames 4..10 and 25 grid points give a 7 by 25
                        // dataset.
                        H5DataSpaceId dataspace = H5S.create_simple(2, new long[] { to - from + 1, polygonalArea.GridPoints.Length });
                        H5DataSetId dataSetId = H5D.create(fileId, name, dataType, dataspace);

                        hvl_t[,] buffer = new hvl_t[(to - from + 1), polygonalArea.GridPoints.Length];

                        for (int frameIdx = from; frameIdx <= to; frameIdx++)
                        {
                            var framedata = sceneStorage.ComputedData[frameIdx];
                            if (framedata == null) continue;

                            // Reuses the reference primitive index to reach the matching computed
                            // area in this frame's scene data.
                            var computedPolygonArea = (ComputedPolygonArea)framedata.AllPrimitives[index];

                            var values = computedPolygonArea.Values.Get(valueType);

                            for (int pointIndex = 0; pointIndex < computedPolygonArea.GridPoints.Length; pointIndex++)
                            {
                                var point = computedPolygonArea.GridPoints[pointIndex];
                                // Invalid grid points leave their cell empty even when a value
                                // exists for that index.
                                if (!point.IsValid) continue;

                                unsafe
                                {
                                    // Values are read by grid point index, so the value list is
                                    // expected to have at least as many entries as the computed
                                    // area has grid points.
                                    if (values[pointIndex].HasValue)
                                    {
                                        buffer[frameIdx - from, pointIndex].p = H5CrtHeap.Allocate(new IntPtr(sizeof(double))).ToPointer();
                                        buffer[frameIdx - from, pointIndex].len = 1;
                                        double* v = (double*)buffer[frameIdx - from, pointIndex].p;
                                        *v = values[pointIndex].Value;
                                    }
                                }

                            }
                        }



                        H5D.write(dataSetId, dataType, new H5Array<hvl_t>(buffer));
                        H5D.close(dataSetId);
                        H5S.close(dataspace);
                        H5T.close(dataType);
                    }

                    // The dataset names are fixed at the file root, so only the first scene
                    // containing the area is written.
                    break;
                }
            }

            H5F.close(fileId);
        }

        /// <summary>
        /// Adds five root datasets that share the frame range: frame id, batch id, absolute
        /// timestamp, computer clock time and camera internal time. Each is written and closed
        /// before the next is created.
        /// </summary>
        private void ExportFrameInfo(int from, int to,
            H5FileId fileId)
        {
            ExportFrameId(from, to, fileId);
            ExportBatchId(from, to, fileId);
            ExportAbsoluteTimestamp(from, to, fileId);
            ExportComputerClockTimeSeconds(from, to, fileId);
            ExportCameraInternalTimeSeconds(from, to, fileId);
        }

        private void ExportFrameId(int from, int to,
            H5FileId fileId)
        {
            // The dataset name comes from a resource string, with a leading '/' that places it at
            // the file root.
            var dataName = "/" + LiveCamera.frameId;

            H5DataTypeId dataType = H5T.copy(H5T.H5Type.NATIVE_INT32);
            H5DataSpaceId dataspace = H5S.create_simple(1, new long[] { to - from + 1 });
            H5DataSetId dataSetId = H5D.create(fileId, dataName, dataType, dataspace);

            int[] buffer = new int[(to - from + 1)];

            for (int i = from; i <= to; i++)
            {
                // Each frame's measured data is read by absolute frame index, while the buffer is
                // indexed relative to from.
                var measuredData = _projectStorage.FrameStorage.GetMeasuredData(i);
                buffer[i - from] = measuredData.FrameInfo.FrameId;
            }

            H5D.write(dataSetId, dataType, new H5Array<int>(buffer));
            H5D.close(dataSetId);
            H5S.close(dataspace);
            H5T.close(dataType);
        }

        private void ExportBatchId(int from, int to,
            H5FileId fileId)
        {
            var dataName = "/" + DataTypesProperties.batchId;

            H5DataTypeId dataType = H5T.copy(H5T.H5Type.NATIVE_INT32);
            H5DataSpaceId dataspace = H5S.create_simple(1, new long[] { to - from + 1 });
            H5DataSetId dataSetId = H5D.create(fileId, dataName, dataType, dataspace);

            int[] buffer = new int[(to - from + 1)];

            for (int i = from; i <= to; i++)
            {
                var measuredData = _projectStorage.FrameStorage.GetMeasuredData(i);
                buffer[i - from] = measuredData.BatchId;
            }

            H5D.write(dataSetId, dataType, new H5Array<int>(buffer));
            H5D.close(dataSetId);
            H5S.close(dataspace);
            H5T.close(dataType);
        }

        private void ExportAbsoluteTimestamp(int from, int to,
            H5FileId fileId)
        {
            var dataName = $"/{LiveCamera.absoluteTimestamp}";

            // A fixed-size string type of 20 bytes per element. A shorter timestamp leaves the
            // trailing bytes of its row at zero.
            H5DataTypeId dataType = H5T.create(H5T.CreateClass.STRING, 20);
            H5DataSpaceId dataspace = H5S.create_simple(1, new long[] { to - from + 1 });
            H5DataSetId dataSetId = H5D.create(fileId, dataName, dataType, dataspace);

            Encoding encoding;
            // Picks the .NET encoding that matches the string type's character set. Any set other
            // than ASCII or UTF-8 throws NotSupportedException before anything is written.
            switch (H5T.get_cset(dataType))
            {
                case H5T.CharSet.H5T_CSET_ASCII:
                    encoding = new ASCIIEncoding();
                    break;
                case H5T.CharSet.H5T_CSET_UTF8:
                    encoding = new UTF8Encoding();
                    break;
                default:
                    throw new NotSupportedException();
            }

            // One 20-byte row per frame. The zero-initialised array provides the padding after
            // each string's bytes.
            byte[,] buffer = new byte[(to - from + 1), 20];

            for (int i = from; i <= to; i++)
            {
                var measuredData = _projectStorage.FrameStorage.GetMeasuredData(i);
                // The invariant culture makes the text the same whatever the machine's regional
                // settings; its default date-time pattern produces 19 characters.
                var time = measuredData.FrameInfo.DateTime.ToString(CultureInfo.InvariantCulture);
                var timeBytes = encoding.GetBytes(time);

                for (int j = 0; j < timeBytes.Length; j++)
                {
                    buffer[i - from, j] = timeBytes[j];
                }
            }

            H5D.write(dataSetId, dataType, new H5Array<byte>(buffer));
            H5D.close(dataSetId);
            H5S.close(dataspace);
            H5T.close(dataType);
        }

        private void ExportComputerClockTimeSeconds(int from, int to,
            H5FileId fileId)
        {
            var dataName = "/" + LiveCamera.computerClockTimeSeconds;

            H5DataTypeId dataType = H5T.copy(H5T.H5Type.NATIVE_DOUBLE);
            H5DataSpaceId dataspace = H5S.create_simple(1, new long[] { to - from + 1 });
            H5DataSetId dataSetId = H5D.create(fileId, dataName, dataType, dataspace);

            double[] buffer = new double[(to - from + 1)];

            for (int i = from; i <= to; i++)
            {
                var measuredData = _projectStorage.FrameStorage.GetMeasuredData(i);
                buffer[i - from] = measuredData.FrameInfo.ComputerClockTimeSeconds;
            }

            H5D.write(dataSetId, dataType, new H5Array<double>(buffer));
            H5D.close(dataSetId);
            H5S.close(dataspace);
            H5T.close(dataType);
        }

        private void ExportCameraInternalTimeSeconds(int from, int to,
            H5FileId fileId)
        {
            var dataName = "/" + LiveCamera.cameraInternalTimeSeconds;

            // Camera internal time may be missing for a frame, so each element is a
            // variable-length double: either one value or empty.
            H5DataTypeId dataType = H5T.vlenCreate(H5T.H5Type.NATIVE_DOUBLE);
            H5DataSpaceId dataspace = H5S.create_simple(1, new long[] { to - from + 1 });
            H5DataSetId dataSetId = H5D.create(fileId, dataName, dataType, dataspace);

            hvl_t[] buffer = new hvl_t[(to - from + 1)];

            for (int i = from; i <= to; i++)
            {
                var measuredData = _projectStorage.FrameStorage.GetMeasuredData(i);

                var cameraInternalTimeSeconds = measuredData.FrameInfo.CameraInternalTimeSeconds;
                unsafe
                {
                    if (cameraInternalTimeSeconds.HasValue)
                    {
                        buffer[i - from].p = H5CrtHeap.Allocate(new IntPtr(sizeof(double))).ToPointer();
                        buffer[i - from].len = 1;
                        double* v = (double*)buffer[i - from].p;
                        *v = cameraInternalTimeSeconds.Value;
                    }
                }
            }

            H5D.write(dataSetId, dataType, new H5Array<hvl_t>(buffer));
            H5D.close(dataSetId);
            H5S.close(dataspace);
            H5T.close(dataType);
        }

        private void ExportAreaImageCoordinates(int from, int to, int numPoints,
            H5FileId fileId, ICameraStorage cameraStorage, int? storageIndex, int areaIndex)
        {

            // The name comes without a camera suffix when storageIndex is null, which the caller
            // passes for single-camera scenes.
            string name = storageIndex.HasValue ?
                $"/Image Coordinates [px] (Camera {storageIndex})"
                : "/Image Coordinates [px]";

            H5DataTypeId dataType = H5T.vlenCreate(H5T.H5Type.NATIVE_DOUBLE);
            H5DataSpaceId dataspace = H5S.create_simple(2, new long[] { to - from + 1, numPoints });
            H5DataSetId dataSetId = H5D.create(fileId, name, dataType, dataspace);

            hvl_t[,] buffer = new hvl_t[(to - from + 1), numPoints];

            for (int i = from; i <= to; i++)
            {
                var framedata = cameraStorage.ComputedImageData[i];
                if (framedata == null) continue;

                var polygonArea = (ComputedPolygonArea)framedata.AllPrimitives[areaIndex];

                for (int j = 0; j < polygonArea.GridPoints.Length; j++)
                {
                    DoublePoint point = polygonArea.GridPoints[j];
                    if (!point.IsValid) continue;

                    unsafe
                    {
                        // Each valid grid point stores its image X and Y as a two-element
                        // sequence. Invalid points stay empty.
                        buffer[i - from, j].p = H5CrtHeap.Allocate(new IntPtr(2 * sizeof(double))).ToPointer();
                        buffer[i - from, j].len = 2;
                        double* v = (double*)buffer[i - from, j].p;
                        *v = point.X;
                        v[1] = point.Y;
                    }
                }
            }

            H5D.write(dataSetId, dataType, new H5Array<hvl_t>(buffer));
            H5D.close(dataSetId);
            H5S.close(dataspace);
            H5T.close(dataType);
        }

        private void ExportAreaSceneCoordinates(int from, int to, int numPoints,
            H5FileId fileId, ISceneStorage sceneStorage, int areaIndex, int numDimensions)
        {
            // Uses a fixed root name, so a second call on the same file would try to create a
            // dataset that already exists.
            string name = "/Scene Coordinates [mm]";

            H5DataTypeId dataType = H5T.vlenCreate(H5T.H5Type.NATIVE_DOUBLE);
            H5DataSpaceId dataspace = H5S.create_simple(2, new long[] { to - from + 1, numPoints });
            H5DataSetId dataSetId = H5D.create(fileId, name, dataType, dataspace);

            hvl_t[,] buffer = new hvl_t[(to - from + 1), numPoints];

            for (int i = from; i <= to; i++)
            {
                var framedata = sceneStorage.ComputedData[i];
                if (framedata == null) continue;

                var polygonArea = (ComputedPolygonArea)framedata.AllPrimitives[areaIndex];


                for (int j = 0; j < polygonArea.GridPoints.Length; j++)
                {
                    DoublePoint point = polygonArea.GridPoints[j];
                    if (!point.IsValid) continue;

                    unsafe
                    {
                        // Allocates numDimensions doubles per point. X and Y always go into
                        // elements 0 and 1, and Z is added only when three dimensions were
                        // requested.
                        buffer[i - from, j].p = H5CrtHeap.Allocate(new IntPtr(sizeof(double) * numDimensions)).ToPointer();
                        buffer[i - from, j].len = (ulong)numDimensions;
                        double* v = (double*)buffer[i - from, j].p;
                        *v = point.X;
                        v[1] = point.Y;

                        if (numDimensions > 2)
                            v[2] = point.Z;
                    }
                }
            }

            H5D.write(dataSetId, dataType, new H5Array<hvl_t>(buffer));
            H5D.close(dataSetId);
            H5S.close(dataspace);
            H5T.close(dataType);
        }
    }
}
