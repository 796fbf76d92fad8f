/*
 * Holds one camera's state: a per-frame list of computed image results, two ReferenceTrackedData
 * sets (reference and image measuring), UI parameters, the last frame resolution and a
 * lock-guarded displayed bitmap. The constructor fills the list with null slots and links the two
 * data sets through property-change handlers, so that activating a primitive type in one clears it
 * in the other. Initialize must run once before UpdateFrame passes frames to the helper objects it
 * created, and Dispose releases those helpers. Data-contract deserialization skips constructors,
 * so OnValuesDeserialized rebuilds any missing data sets and re-registers the handlers.
 * SetValuesOnDeserialized then supplies the computed list, which is not a data member.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository
{
    [DataContract]
    public class CameraStorage :
        ICameraStorage,
        IUiParametersStorage,
        IDisposable
    {
        /// <summary>
        /// One slot per frame index, and a null slot means no result is stored for that frame. The
        /// list is not serialized, so after deserialization it stays null until
        /// SetValuesOnDeserialized assigns it.
        /// </summary>
        private List<ImageTrackedData> _computedImageData;
        private bool _initialized;

        private MarkerDetector _markerDetector;
        private NeckTrackerInitializer _neckGaugeInitializer;
        private PatternQualityEvaluator _patternQualityEvaluator;
        /// <summary>
        /// Field initializers do not run when the data-contract serializer creates the object, so
        /// Initialize creates this lock again.
        /// </summary>
        private object _displayedImageLock = new object();
        private Bitmap _displayedImage;

        public CameraStorage(int dataLength)
        {
            if (dataLength < 0)
                throw new ArgumentOutOfRangeException(nameof(dataLength));
            // Creates dataLength null slots so that SetComputedImageData can write by index
            // without adding items; for example, 3 gives [null, null, null].
            _computedImageData = new ImageTrackedData[dataLength].ToList();
            ReferenceData = new ReferenceTrackedData();
            ImageMeasuringData = new ReferenceTrackedData();
            RegisterDataEvents();
        }

        #region ICameraStorage

        /// <summary>
        /// Returns the live list as a read-only view, so callers see later writes, clears and
        /// reductions.
        /// </summary>
        public IReadOnlyList<ImageTrackedData> ComputedImageData => _computedImageData;

        [DataMember]
        public ReferenceTrackedData ReferenceData { get; private set; }

        [DataMember]
        public ReferenceTrackedData ImageMeasuringData { get; private set; }

        /// <summary>
        /// EmitDefaultValue false leaves a null value out of the serialized output.
        /// </summary>
        [DataMember(Name = "UIParameters", EmitDefaultValue = false)]
        public CameraUiParameters UiParameters { get; set; }

        /// <summary>
        /// An unset resolution is the default Size (0, 0) and is therefore omitted.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Size FrameResolution { get; private set; }

        /// <summary>
        /// The lock orders reads and writes of the bitmap reference across threads. The setter does
        /// not dispose the previously held bitmap.
        /// </summary>
        public Bitmap DisplayedImage
        {
            get
            {
                Bitmap result;
                lock (_displayedImageLock)
                    result = _displayedImage;
                return result;
            }
            set
            {
                lock (_displayedImageLock)
                    _displayedImage = value;
            }
        }

        #endregion

        /// <summary>
        /// Each helper is disposed and then set to null, so a second Dispose does nothing and later
        /// UpdateFrame calls skip these helpers through their null-conditional calls.
        /// </summary>
        public void Dispose()
        {
            if (_markerDetector != null)
            {
                _markerDetector.Dispose();
                _markerDetector = null;
            }

            if (_neckGaugeInitializer != null)
            {
                _neckGaugeInitializer.Dispose();
                _neckGaugeInitializer = null;
            }

            if (_patternQualityEvaluator != null)
            {
                _patternQualityEvaluator.Dispose();
                _patternQualityEvaluator = null;
            }
        }

        public void ClearData(bool recomputationRunning)
        {
            // The grid modifier is kept while a recomputation runs; only the computed entries are
            // cleared.
            if (!recomputationRunning)
                ReferenceData.ResultingGridModifier.Reset();
            _computedImageData.ClearData();
        }

        public void ClearStorage(bool liveTestRunning)
        {
            if (!liveTestRunning)
                ReferenceData.ResultingGridModifier.Reset();
            // List.Clear drops every slot and leaves Count at 0, so slots must be added again
            // through AllocateSingleDataStorage before SetComputedImageData can succeed.
            _computedImageData.Clear();
        }

        /// <summary>
        /// Reduces the data array to a few values.
        /// </summary>
        /// <param name="dataIndices">
        /// Values to keep. Has to contain <see cref="_computedImageData"/> length number of values from 0 to <see cref="_computedImageData"/> length. Sorted.
        /// </param>
        public void ReduceStorage(IList<int> dataIndices)
            => _computedImageData.Reduce(dataIndices);

        public void ReduceAndClearStorage(int newLength)
        {
            // Unlike ClearData and ClearStorage, this resets the grid modifier unconditionally.
            ReferenceData.ResultingGridModifier.Reset();
            _computedImageData.ReduceAndClearData(newLength);
        }

        internal void Initialize(IPxToMmPointConverter pointConverter, IHelperConstantProvider constantProvider, CameraStorageComputationObjects objs)
        {
            // A second call throws, so helpers cannot be created twice.
            if (_initialized)
                throw new InvalidOperationException("Object has already been initialized.");

            if (objs.HasFlag(CameraStorageComputationObjects.MarkerDetector))
                _markerDetector = new MarkerDetector();

            if (objs.HasFlag(CameraStorageComputationObjects.NeckTrackerInitializer))
                _neckGaugeInitializer = new NeckTrackerInitializer();

            if (objs.HasFlag(CameraStorageComputationObjects.PatternQualityEvaluator))
                _patternQualityEvaluator = new PatternQualityEvaluator();

            // Helpers whose flag was absent are still null here and are passed on as null. The
            // measuring set never receives the marker detector or the neck initializer.
            ReferenceData.Initialize(_markerDetector, _neckGaugeInitializer, _patternQualityEvaluator, pointConverter, constantProvider);
            ImageMeasuringData.Initialize(null, null, _patternQualityEvaluator, pointConverter, constantProvider);

            _initialized = true;
            _displayedImageLock = new object();
        }

        internal void UpdateFrame(CountedRef<CameraFrameData> frame)
        {
            CameraFrameData frameData = frame.GetValueOrNull();
            // When the frame reference holds no value, FrameResolution keeps its previous size.
            if (frameData != null)
                FrameResolution = new Size(frameData.Width, frameData.Height);
            _markerDetector?.SetFrame(frame);
            _neckGaugeInitializer?.SetFrame(frame);
            _patternQualityEvaluator?.SetFrame(frame);
        }

        /// <summary>
        /// Appends one null slot at index Count - 1; for example, Count 3 becomes 4 and index 3
        /// becomes valid.
        /// </summary>
        internal void AllocateSingleDataStorage() => _computedImageData.Add(null);

        internal void SetComputedImageData(int index, ImageTrackedData data)
        {
            // The index must address an existing slot; with Count 3, index 3 throws. Null data is
            // rejected, so this method can never reset a slot to null.
            if (index < 0 || index >= _computedImageData.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            _computedImageData[index] = data ?? throw new ArgumentNullException(nameof(data));
        }

        internal void SetValuesOnDeserialized(List<ImageTrackedData> computedImageData)
        {
            // Replaces the list without checking its length against any other data.
            _computedImageData = computedImageData;

            ReferenceData.PolygonalAreaModifier.RefreshAllMissingGrids();
            ReferenceData.RegisterAllNames();
            ImageMeasuringData.RegisterAllNames();
        }

        private void RegisterDataEvents()
        {
            ReferenceData.PropertyChanged += ReferenceData_PropertyChanged;
            ImageMeasuringData.PropertyChanged += ImageMeasuringData_PropertyChanged;
        }

        private void ReferenceData_PropertyChanged(object sender, ReferenceTrackedDataPropertyName name)
        {
            // When reference data starts probe pairing or selects a non-None primitive type, the
            // measuring set is forced to None. Setting None raises that set's handler, but its
            // non-None check stops the handlers from calling each other in a loop.
            if (name == ReferenceTrackedDataPropertyName.ProbePairingActive && ReferenceData.IsProbePairingActive
                || name == ReferenceTrackedDataPropertyName.ActivePrimitiveType && ReferenceData.ActivePrimitiveType != PrimitiveType.None)
                ImageMeasuringData.SetActivePrimitiveType(PrimitiveType.None, false);
        }

        private void ImageMeasuringData_PropertyChanged(object sender, ReferenceTrackedDataPropertyName name)
        {
            // This is the mirror rule: a non-None type in the measuring set clears the reference
            // set's type.
            if (name == ReferenceTrackedDataPropertyName.ActivePrimitiveType && ImageMeasuringData.ActivePrimitiveType != PrimitiveType.None)
                ReferenceData.SetActivePrimitiveType(PrimitiveType.None, false);
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Data sets that are missing from the serialized input would otherwise stay null,
            // because the constructor did not run.
            if (ReferenceData == null)
                ReferenceData = new ReferenceTrackedData();
            if (ImageMeasuringData == null)
                ImageMeasuringData = new ReferenceTrackedData();
            RegisterDataEvents();
        }
    }
}
