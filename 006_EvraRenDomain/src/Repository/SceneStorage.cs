using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using log4net;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Testers;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Repository
{
    [DataContract]
    public abstract class SceneStorage : ISceneStorage, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [DataMember(Name = "HelperConstantProvider")] private HelperConstantProvider _helperConstantProvider = new HelperConstantProvider();
        [DataMember(Name = "CameraStorages")] private readonly CameraStorage[] _cameraStorages;
        [DataMember(Name = "OpticalAxisShown", EmitDefaultValue = false)] private bool _opticalAxisShown = false;
        [DataMember(Name = "DetachedParameters", EmitDefaultValue = false)] private DetachedSceneParameters? _detachedParameters = null;

        private object _computedDataLock = new object();
        private List<RealTrackedData> _computedData;
        private List<GraphFrameData> _computedGraphData;

        private MeasurementCalibration _extensometerCalibration = null;

        private GraphFrameData _placeholderGraphData;
        private GraphFrameData _referenceGraphData;

        private bool _referenceUpdated = false;

        private bool _savedComputedDataUpToDate;

        internal event EventHandler<ReferenceTrackedDataChangedEventArgs> ReferencePrimitiveRemoved;

        public event EventHandler GraphDataChanged;
        public event EventHandler<ReferenceTrackedDataChangedEventArgs> ReferenceDataChanged;
        public event EventHandler<ReferenceTrackedDataChangedEventArgs> MeasuringDataChanged;
        public event EventHandler OpticalAxisShownChanged;
        public event EventHandler DetachedParametersChanged;
        public event EventHandler ExtensometerCalibrationChanged;

        public abstract CalibrationType CalibrationType { get; }

        /// <summary>
        /// When this member is absent from the data, it is not set from the stream, and the
        /// initializer does not run during DataContract deserialization either.
        /// </summary>
        [DataMember] protected bool LegacyCalibrationCorrected { get; set; } = true;

        public abstract bool IsExtensometerCalibrationZAxisAllowed { get; }

        protected SceneStorage(ISceneFilePaths filePaths, int dataLength, int numberOfCameras)
        {
            if (dataLength < 0)
                throw new ArgumentOutOfRangeException("dataLength");
            if (numberOfCameras <= 0)
                throw new ArgumentOutOfRangeException("numberOfCameras");

            FilePaths = filePaths;

            _cameraStorages = new CameraStorage[numberOfCameras];
            for (int i = 0; i < numberOfCameras; i++)
                _cameraStorages[i] = new CameraStorage(dataLength);

            // Each list starts with one null entry per frame, and a null entry means that frame
            // has not been computed yet.
            _computedData = new RealTrackedData[dataLength].ToList();
            _computedGraphData = new GraphFrameData[dataLength].ToList();
            ReferenceComputedData = new RealTrackedData();
        }

        public virtual void Dispose()
        {
            _cameraStorages.ForEach(item => item.Dispose());
        }

        protected IHelperConstantProvider HelperConstantProvider => _helperConstantProvider;

        public bool OpticalAxisShown
        {
            get { return _opticalAxisShown; }
            set
            {
                _opticalAxisShown = value;
                OpticalAxisShownChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public virtual DetachedSceneParameters? DetachedParameters
        {
            get { return _detachedParameters; }
            set
            {
                _detachedParameters = value;
                DetachedParametersChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public List<double?> CalibrationDisplacements { get; private set; } = null;

        public abstract bool IsCoordinateSystemInAoi(Rectangle[] aois);
        public abstract void SetAoi(Rectangle[] aoi);
        public abstract void SetCalibration(CameraCalibration[] cameraCalibrations);
        public abstract string SaveCameraCalibrationIfAny(int cameraIndex);

        public MeasurementCalibration ExtensometerCalibration
        {
            get { return _extensometerCalibration; }
            private set
            {
                // The order matters here: store the value first, then refresh graph and measuring
                // data that depend on it, and raise the change event last so listeners see the
                // updated results.
                _extensometerCalibration = value;

                // When no frame is computed yet, the graph shows placeholder and reference data,
                // so those caches are rebuilt.
                if (ComputedData.All(item => item == null))
                    InvalidateGraphData();
                UpdateMeasuringData();

                ExtensometerCalibrationChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public ISceneFilePaths FilePaths { get; private set; }
        public IReadOnlyList<ICameraStorage> CameraStorages => _cameraStorages;
        public RealTrackedData ReferenceComputedData { get; private set; }
        public IReadOnlyList<RealTrackedData> ComputedData => _computedData;

        public RealTrackedData SceneMeasuringData { get; private set; }
        public GraphFrameData MeasuringGraphData { get; private set; }

        protected abstract void UpdateLastShownFramesInternal(IReadOnlyList<CountedRef<CameraFrameData>> sceneFrames);
        internal abstract ISceneDataComputer CreateSceneComputer(IReadOnlyList<CountedRef<CameraFrameData>> refFrameData, IReadOnlyList<RangeD> tempRanges, IMeasuredData measuredData, IPointFilter pointFilter,
            bool applyMeasurementCalibration);
        internal abstract ISceneDataPostProcessor CreateScenePostProcessor(MeasuredData measuredData, IPointFilter pointFilter, int referenceIndex, bool applyMeasurementCalibration);

        public bool ReferenceEmpty => CameraStorages.First().ReferenceData.IsEmpty;

        public bool ComputationSucceeded
        {
            get
            {
                // A single stored item is the reference itself, so success depends only on the
                // reference result.
                if (ComputedData.Count == 1)
                    return ReferenceComputedData.ValidResultsAvailable; // Full test data include reference as the first item
                for (int i = 0; i < ComputedData.Count; i++)
                {
                    // The reference instance is skipped because it can also sit in the list, and
                    // it would otherwise count as a computed frame.
                    if (ComputedData[i] != null && ComputedData[i] != ReferenceComputedData)
                    {
                        if (ComputedData[i].ValidResultsAvailable)
                            return true;
                        // Make sure there is no data for motion removal where result is valid. If there is, the scene data available may not be valid yet.
                        foreach (var cameraStorage in CameraStorages)
                        {
                            // A valid motion-removal matrix in any camera means this frame was
                            // processed, even though its scene results are not valid yet.
                            var motionRemovalMatrix = cameraStorage.ComputedImageData[i].MotionRemovalMatrix;
                            if (motionRemovalMatrix != null && ((PerspectiveTransformMatrix)motionRemovalMatrix).IsValid)
                                return true;
                        }
                    }
                }
                return false;
            }
        }

        public GraphFrameData GetGraphData(int index) // index is FrameIndex
        {
            lock (_computedDataLock)
            {
                if (index < 0 || index >= _computedData.Count)
                    throw new ArgumentOutOfRangeException("index");

                if (_computedGraphData[index] != null)
                    return _computedGraphData[index].Clone(); // cache

                GraphFrameData result;
                // A frame with no computed data falls back to the shared placeholder, and that
                // placeholder is cached in this frame's slot too.
                if (_computedData[index] != null)
                    result = new GraphFrameData(CameraStorages[0].ReferenceData, ReferenceComputedData, _computedData[index]);
                else // until test has been set up, use placeholder data
                    result = GetPlaceholderGraphData();
                _computedGraphData[index] = result;
                return result.Clone(); // cache
            }
        }

        public GraphFrameData GetReferenceGraphData()
        {
            // This cache is cleared whenever the reference data is replaced or invalidated.
            if (_referenceGraphData != null)
                return _referenceGraphData.Clone();  // cache

            var referenceData = CameraStorages[0].ReferenceData;
            StressComputer.UpdateReference(referenceData, ReferenceComputedData);
            _referenceGraphData = new GraphFrameData(referenceData, ReferenceComputedData, ReferenceComputedData);
            return _referenceGraphData.Clone(); // cache
        }

        /// <summary>
        /// Leading null frames are not counted. Null frames after the first non-null one add to the
        /// gap, but the total is only taken when a later non-null frame appears, so trailing nulls
        /// are ignored. Example: [null, A, null, null, B, null] gives 2.
        /// </summary>
        public int GetNumberOfSkippedFrames()
        {
            bool firstNNonNullFrameFound = false;
            int skippedFrames = 0;
            var gapLengthSinceValidFrameReset = 0;
            lock (_computedDataLock)
            {
                foreach (var data in _computedData)
                {
                    if (data != null)
                    {
                        if (firstNNonNullFrameFound)
                            skippedFrames = gapLengthSinceValidFrameReset;
                        else
                            firstNNonNullFrameFound = true; // first valid frame found, start counting
                    }
                    else if (firstNNonNullFrameFound)
                    {
                        // The gap is never reset, so the result covers every gap up to the last
                        // non-null frame, not only the longest one.
                        gapLengthSinceValidFrameReset += 1;
                    }
                }
            }
            return skippedFrames;
        }

        public void UpdateLastShownFrames(IReadOnlyList<CountedRef<CameraFrameData>> sceneFrames)
        {
            // The frames are matched to the cameras by index, so the counts must be equal.
            if (sceneFrames.Count != CameraStorages.Count)
                throw new InvalidOperationException("Number of frames must be the same as the number of camera storages.");
            for (int i = 0; i < _cameraStorages.Length; i++)
                _cameraStorages[i].UpdateFrame(sceneFrames[i]);
            UpdateLastShownFramesInternal(sceneFrames);
        }

        public void UpdateExtensometerCalibration(double?[] measuredDisplacements, MeasurementCalibrationAxis calibrationAxis)
        {
            if (measuredDisplacements == null) throw new ArgumentNullException("measuredDisplacements");
            // CalibrationDisplacements is null until a frame with calibration probes is stored, so
            // calling this before then throws on the length check.
            if (measuredDisplacements.Length != CalibrationDisplacements.Count)
                throw new ArgumentException("Lengths of measuredDisplacements and CalibrationDisplacements must match!");
            if (calibrationAxis == MeasurementCalibrationAxis.Z && !IsExtensometerCalibrationZAxisAllowed)
                throw new ArgumentException("The extensometer calibration cannot be defined in the Z-axis!");

            // Single() throws unless the reference holds exactly one calibration probe.
            var calibrationProbe = ReferenceComputedData.GetCalibrationProbes().Single();
            var calibrationUnits = new List<MeasurementCalibrationUnit>();
            for (int i = 0; i < measuredDisplacements.Length; i++)
            {
                var measuredDisplacement = measuredDisplacements[i];
                var calibrationDisplacement = CalibrationDisplacements[i];
                // Points with a missing measured or nominal value are skipped, so the unit count
                // can be smaller than the input length.
                if (measuredDisplacement != null && calibrationDisplacement != null)
                {
                    double newMeasuredPosition, newActualPosition;
                    // Both positions are offsets from the probe's reference coordinate on the
                    // chosen axis. Example: probe X = 10.0, measured 0.52, nominal 0.50 gives
                    // MeasuredPosition 10.52 and ActualPosition 10.50.
                    switch (calibrationAxis)
                    {
                        case MeasurementCalibrationAxis.X:
                            newMeasuredPosition = calibrationProbe.Position.X + (double)measuredDisplacement;
                            newActualPosition = calibrationProbe.Position.X + (double)calibrationDisplacement;
                            break;
                        case MeasurementCalibrationAxis.Y:
                            newMeasuredPosition = calibrationProbe.Position.Y + (double)measuredDisplacement;
                            newActualPosition = calibrationProbe.Position.Y + (double)calibrationDisplacement;
                            break;
                        case MeasurementCalibrationAxis.Z:
                            newMeasuredPosition = calibrationProbe.Position.Z + (double)measuredDisplacement;
                            newActualPosition = calibrationProbe.Position.Z + (double)calibrationDisplacement;
                            break;
                        default:
                            throw new NotSupportedException("calibrationAxis");
                    }

                    calibrationUnits.Add(new MeasurementCalibrationUnit
                    {
                        MeasuredPosition = newMeasuredPosition,
                        ActualPosition = newActualPosition
                    });
                }
            }

            // At least two usable points are needed; with zero or one the calibration is cleared
            // to null instead of being stored.
            ExtensometerCalibration = calibrationUnits.Count > 1 ? new MeasurementCalibration(calibrationUnits, calibrationAxis) : null;
        }

        public bool LoadExtensometerCalibration(string filePath)
        {
            var loadedExtensometerCalibration = ObjectSerializer<MeasurementCalibration>.DeserializeFromFile(filePath, isCompressed: false);
            // A loaded Z-axis calibration is rejected without changing the current one when this
            // scene does not allow the Z axis.
            if (loadedExtensometerCalibration.CalibratedAxis == MeasurementCalibrationAxis.Z && !IsExtensometerCalibrationZAxisAllowed)
                return false;
            ExtensometerCalibration = loadedExtensometerCalibration;
            return true;
        }

        public void ClearExtensometerCalibration()
        {
            ExtensometerCalibration = null;
        }

        private GraphFrameData GetPlaceholderGraphData()
        {
            // Returns dummy graph data used until the test.

            if (_placeholderGraphData != null)
                return _placeholderGraphData.Clone(); // cache

            var referenceData = CameraStorages[0].ReferenceData;
            var data = new RealTrackedData(referenceData, DeformedPrimitiveCategory.EmptyWorldPrimitive);
            StressComputer.UpdateReference(referenceData, data);
            _placeholderGraphData = new GraphFrameData(referenceData, data);
            return _placeholderGraphData.Clone(); // cache
        }

        internal void ClearLastData()
        {
            lock (_computedDataLock)
            {
                // Only the cached graph entry of the newest frame is dropped. Its computed data is
                // kept.
                _computedGraphData[_computedGraphData.Count - 1] = null;
                _savedComputedDataUpToDate = false;
            }
        }

        public virtual void ClearAllData(bool recomputationRunning)
        {
            // Scene data is cleared before camera data, and clearing also recomputes the reference
            // from the current reference primitives.
            ClearSceneData();
            foreach (CameraStorage item in _cameraStorages)
                item.ClearData(recomputationRunning);
        }

        public void ClearSceneData()
        {
            lock (_computedDataLock)
            {
                // ClearData keeps the list length while emptying its entries; Clear in
                // ClearStorage removes the entries altogether.
                _computedData.ClearData();
                _computedGraphData.ClearData();
                _savedComputedDataUpToDate = false;
            }
            RestoreReferenceData();
            // Displacements are set again once a frame with calibration probes is stored.
            CalibrationDisplacements = null;
        }

        public virtual void ClearStorage(bool liveTestRunning)
        {
            lock (_computedDataLock)
            {
                _computedData.Clear();
                _computedGraphData.Clear();
                _savedComputedDataUpToDate = false;
            }
            foreach (CameraStorage item in _cameraStorages)
                item.ClearStorage(liveTestRunning);
            RestoreReferenceData();
            CalibrationDisplacements = null;
        }

        public void ReduceStorage(IList<int> dataIndices)
        {
            lock (_computedDataLock)
            {
                // Both lists are reduced with the same indices so that they stay aligned by frame
                // index.
                _computedData.Reduce(dataIndices);
                _computedGraphData.Reduce(dataIndices);
                _savedComputedDataUpToDate = false;
            }
            foreach (CameraStorage item in _cameraStorages)
                item.ReduceStorage(dataIndices);
            // The reference is not restored here, unlike the other clearing methods.
            CalibrationDisplacements = null;
        }

        public void ReduceAndClearStorage(int newLength)
        {
            lock (_computedDataLock)
            {
                _computedData.ReduceAndClearData(newLength);
                _computedGraphData.ReduceAndClearData(newLength);
                _savedComputedDataUpToDate = false;
            }
            foreach (CameraStorage item in _cameraStorages)
                item.ReduceAndClearStorage(newLength);
            RestoreReferenceData();
            CalibrationDisplacements = null;
        }

        private void RestoreReferenceData()
        {
            _referenceGraphData = null;
            ReferenceComputedData = ComputeReferenceData();
            // After this reset, the next frame passed to SetSceneComputedData becomes the
            // reference.
            _referenceUpdated = false;
        }

        internal void ChangeFilePaths(ISceneFilePaths filePaths)
        {
            FilePaths = filePaths;
            _savedComputedDataUpToDate = false;
        }

        internal void AllocateSingleDataStorage()
        {
            lock (_computedDataLock)
            {
                // The computed lists and every camera storage each grow by one slot, keeping all
                // frame indices aligned.
                _computedData.Add(null);
                _computedGraphData.Add(null);
                _savedComputedDataUpToDate = false;
            }

            foreach (CameraStorage item in _cameraStorages)
                item.AllocateSingleDataStorage();
        }

        internal void SetAllComputedData(int index, SceneComputedData data)
        {
            if (index < 0 || index >= _computedData.Count) throw new ArgumentOutOfRangeException("index");
            if (data == null) throw new ArgumentNullException("data");
            // There must be exactly one image-data item per camera.
            if (data.ImageData.Count != _cameraStorages.Length) throw new ArgumentException("data");

            SetSceneComputedData(index, data.SceneData);
            for (int i = 0; i < CameraStorages.Count; i++)
                _cameraStorages[i].SetComputedImageData(index, data.ImageData[i]);
        }

        internal void SetSceneComputedData(int index, RealTrackedData data)
        {
            if (index < 0 || index >= _computedData.Count) throw new ArgumentOutOfRangeException("index");
            if (data == null) throw new ArgumentNullException("data");

            // Only the first frame stored after a reset replaces the reference, and the cached
            // reference graph is dropped with it.
            if (!_referenceUpdated)
            {
                _referenceGraphData = null;
                ReferenceComputedData = data;
                _referenceUpdated = true;
            }

            lock (_computedDataLock)
            {
                _computedData[index] = data;
                _savedComputedDataUpToDate = false;
            }

            // The list starts out empty and is only created once, so values that were already
            // entered survive later frames.
            if (data.GetCalibrationProbes().Any() && CalibrationDisplacements == null)
                CalibrationDisplacements = new List<double?>();
        }

        internal virtual void SetValuesOnDeserialized(ISceneFilePaths filePaths, Rectangle[] aois, int dataLength, int referenceIndex)
        {
            FilePaths = filePaths;
            // The reference data must be initialised before its primitives are used below.
            PostInitReferenceData();

            // Restore legacy names if any
            CameraStorages[0].ReferenceData.AllPrimitives.ForEach(item => item.RestoreLegacyNameIfAny());

            var computedDataSerializer = new ComputedDataSerializer(FilePaths);
            var referencePolygons = CameraStorages[0].ReferenceData.GetPrimitivesOfType<ReferencePolygonalArea>();
            ComputedData allComputedData = null;

            try
            {
                // The single-file format is tried first, and the per-frame subdirectory format is
                // the fallback.
                allComputedData = computedDataSerializer.LoadComputedDataFileIfAble(referencePolygons) 
                                  ?? computedDataSerializer.LoadComputedDataSubdirectoryIfAble(dataLength, _cameraStorages.Length, referencePolygons);
                // The loaded data matches the files on disk, so the next serialization can skip
                // rewriting it.
                _savedComputedDataUpToDate = true;
            }
            catch (Exception ex)
            {
                // A load failure is logged and not rethrown, so the scene still opens with empty
                // computed data.
                Log.Error("Failed to load computed data!", ex);
            }
            finally
            {
                // This ensures a container of the right size exists on every path through the
                // block.
                allComputedData ??= new ComputedData(dataLength, _cameraStorages.Length);
            }

            // Each frame index must be assigned before it is used by the reference selection and
            // the triangulation below.
            _computedData = allComputedData.SceneComputedData;
            if (_computedData.Any(item => item != null))
                LockCoordinateSystemIfNeeded();
            // The graph cache is rebuilt lazily, with one slot per frame.
            _computedGraphData = new GraphFrameData[dataLength].ToList();

            if (RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.MeasurementCalibration))
            {
                var extensometerCalibrationPath = FilePaths.GetExtensometerCalibrationXmlFilePath();
                // Assigning through the property also refreshes the graph and measuring data and
                // raises the change event.
                if (File.Exists(extensometerCalibrationPath))
                    ExtensometerCalibration = ObjectSerializer<MeasurementCalibration>.DeserializeFromFile(extensometerCalibrationPath, isCompressed: false);
            }

            // An out-of-range index or an empty frame at that index falls back to a reference
            // computed from the reference primitives.
            ReferenceComputedData = referenceIndex < 0 || referenceIndex >= _computedData.Count || _computedData[referenceIndex] == null
                ? ComputeReferenceData()
                : _computedData[referenceIndex];

            UpdateMeasuringData();

            // Camera data is restored before triangulation because UpdateTrianglesInComputedData
            // reads ComputedImageData.
            _cameraStorages.ForEach((item, id) => item.SetValuesOnDeserialized(allComputedData.CameraComputedData[id]));

            // Triangles are needed for drawing the scene in GraphViewModel, so let's make sure they are computed.
            UpdateTrianglesInComputedData();

            // No point in calibration displacements if no frames hold data.
            if (CalibrationDisplacements != null && this.ComputedData.All(data => data == null))
                CalibrationDisplacements = null;  // No point in a calibration if no data
        }

        private void UpdateTrianglesInComputedData()
        {
            var areaTriangulator = new AreaTriangulator();
            var referenceAreas = CameraStorages.Select(item => item.ReferenceData).ToArray();
            for (int frameIndex = 0; frameIndex < _computedData.Count; frameIndex++)
            {
                var realPolygons = _computedData[frameIndex];
                // Every camera's image data for the same frame is passed together with that
                // frame's scene data, which may be null.
                var imageDatas = CameraStorages.Select(item => item.ComputedImageData[frameIndex]).ToList();
                areaTriangulator.UpdateTrianglesInComputedAreas(referenceAreas, realPolygons, imageDatas);
            }
        }

        protected void InvalidateGraphData()
        {
            lock (_computedDataLock)
                _computedGraphData.ClearData();
            _referenceGraphData = null;
            _placeholderGraphData = null;
            // With no computed frames, the reference follows the edited reference primitives.
            if (ComputedData.All(item => item == null)) ReferenceComputedData = ComputeReferenceData();
            GraphDataChanged?.Invoke(this, EventArgs.Empty);
        }

        private RealTrackedData ComputeReferenceData()
        {
            // no need for lock here
            var areas = CameraStorages.Select(item => item.ReferenceData).ToArray();
            return ComputeRealData(areas);
        }

        protected abstract RealTrackedData ComputeRealData(ReferenceTrackedData[] imageData);

        protected void UpdateMeasuringData()
        {
            var imageData = CameraStorages.Select(item => item.ImageMeasuringData).ToArray();
            SceneMeasuringData = ComputeRealData(imageData);
            MeasuringGraphData = new GraphFrameData(imageData[0], SceneMeasuringData);
        }

        protected abstract void PostInitReferenceData();

        protected void ReferenceData_DataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            // The line found by type and index is assumed to be the primitive that was just added.
            if (e.Reason == DataChangeReason.Added
                && _cameraStorages[0].ReferenceData.FindPrimitiveByTypeIndex(e.PrimitiveType, e.PrimitiveOrPolygonIndex) is IStressableLine stressableLine
                && TestingProcedureManager.Instance.ActiveProcedure is TestingProcedure activeTestingProcedure)
            {
                // New stressable lines must have cross-section area / sample diameter from the recipe 
                var defaultCrossSectionArea = activeTestingProcedure.SpecimenParameters.Specimen.CrossSectionArea;
                stressableLine.CrossSectionArea = defaultCrossSectionArea;
            }

            if (e.Reason == DataChangeReason.Removed
                || e.Reason == DataChangeReason.LayoutPrimitiveRemoved)
            {
                // Primitive may have been used for stability area creation, remove old stability area.
                ReferencePrimitiveRemoved?.Invoke(sender, e);
            }

            // Graph invalidation and change notification are deferred while a complex operation is
            // running, but the cross-section default and removal handling above still run.
            if (e.ComplexOperationInProgress) return;

            if (e.IsPrimitiveDataChanged())
                InvalidateGraphData();

            ReferenceDataChanged?.Invoke(this, e);
        }

        protected void MeasuringData_DataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            if (e.ComplexOperationInProgress) return;

            if (e.IsPrimitiveDataChanged())
                UpdateMeasuringData();

            MeasuringDataChanged?.Invoke(this, e);
        }

        protected abstract void LockCoordinateSystemIfNeeded();

        [OnSerialized]
        private void OnValuesSerialized(StreamingContext context)
        {
            // Computed data is only rewritten when it has changed since the last save or load.
            if (!_savedComputedDataUpToDate)
            {
                var computedDataSerializer = new ComputedDataSerializer(FilePaths);
                var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
                bool displacementCalibrationAvailable = RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.DisplacementCalibration);
                // Old files are removed in both storage formats before the selected format is
                // written.
                computedDataSerializer.CleanComputedData(systemSettings.DebuggingParameters.SplitComputedDataAmongMultipleFiles & displacementCalibrationAvailable);

                // Without this licensed feature, the old files are still cleaned but no new
                // computed data is written.
                if (displacementCalibrationAvailable)
                {
                    try
                    {
                        // Compress data one camera storage at a time to avoid excessive RAM usage
                        var imageDatasForCameras = _cameraStorages.Select(item => item.ComputedImageData.ToList()).ToArray();
                        var referencePolygons = CameraStorages[0].ReferenceData.GetPrimitivesOfType<ReferencePolygonalArea>();
                        if (systemSettings.DebuggingParameters.SplitComputedDataAmongMultipleFiles)
                        {
                            // Saving in sub-directory can take significantly more time
                            computedDataSerializer.SaveComputedDataSubdirectory(_computedData, imageDatasForCameras, referencePolygons);
                        }
                        else
                        {
                            computedDataSerializer.SaveComputedDataFile(_computedData, imageDatasForCameras, referencePolygons);
                        }
                        // The flag is only set when the save succeeds, so a failed save is tried
                        // again on the next serialization.
                        _savedComputedDataUpToDate = true;
                    }
                    catch (Exception ex)
                    {
                        // A save failure is logged and not rethrown, so the rest of the scene
                        // still serializes.
                        Log.Error("Failed to save computed data!", ex);
                    }
                }
            }

            // Remove obsolete extensometer calibration file(s) if any
            var extensometerCalibrationPath = FilePaths.GetExtensometerCalibrationXmlFilePath();
            // The separate file is deleted every time and rewritten only when a calibration
            // exists, so clearing the calibration removes it from disk.
            if (File.Exists(extensometerCalibrationPath)) File.Delete(extensometerCalibrationPath);
            if (ExtensometerCalibration != null) // if extensometer calibration is defined, serialize it separately
                ObjectSerializer<MeasurementCalibration>.Serialize(extensometerCalibrationPath, ExtensometerCalibration, isCompressed: false);
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (_cameraStorages == null) throw new NullReferenceException("_cameraStorages");
            // Field initializers do not run during DataContract deserialization, so the lock
            // object is recreated here.
            _computedDataLock = new object();
            // Scenes saved without a provider get a default one.
            _helperConstantProvider ??= new HelperConstantProvider();
        }

    }
}
