namespace EvraRen.Domain.DataTypes.TrackedData {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using EvraRen.Domain.DataTypes;
    using EvraRen.Domain.DataTypes.Geometry;
    using EvraRen.Domain.DataTypes.Primitives;
    using EvraRen.Utilities;

    /// <summary>
    /// Holds all measured tracked-data collections.
    /// </summary>
    [DataContract(Name = "DTD")]
    public abstract class DeformedTrackedData : IRenderableTrackedData {

        #region IRenderableData Members

        ///<inheritdoc/>
        public IPoint[] GetRenderablePointProbes() {
            // Each call filters the whole list again and builds a new array, so the result is a
            // snapshot and does not track later changes.
            return GetPointProbes().Cast<IPoint>().ToArray();
        }

        ///<inheritdoc/>
        public IPoint[] GetRenderableRigidPlaneProbes() {
            return GetRigidPlaneProbes().Cast<IPoint>().ToArray();
        }

        ///<inheritdoc/>
        public IPoint[] GetRenderableThermalProbes() {
            return GetThermalProbes().Cast<IPoint>().ToArray();
        }

        ///<inheritdoc/>
        public IPoint[] GetRenderableCalibrationProbes() {
            return GetCalibrationProbes().Cast<IPoint>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableCalibrationLines() {
            return GetCalibrationLines().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableLineProbes() {
            return GetLineProbes().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableChainProbes() {
            return GetChainProbes().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderablePolylineProbes() {
            return GetPolylineProbes().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableForceGauges() {
            return GetForceGauges().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public IQuad[] GetRenderableStrainGauges() {
            return GetStrainGauges().Cast<IQuad>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableNeckGauges() {
            return GetNeckGauges().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public IPolygon[] GetRenderableSurfaces() {
            return GetSurfaces().Cast<IPolygon>().ToArray();
        }

        ///<inheritdoc/>
        public IPointGroup[] GetRenderablePointGroups() {
            return GetPointGroups().Cast<IPointGroup>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableCrackProbes() {
            return GetCrackProbes().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public IAngle[] GetRenderableAngleProbes() {
            return GetAngleProbes().Cast<IAngle>().ToArray();
        }

        ///<inheritdoc/>
        public IShear[] GetRenderableShearProbes() {
            return GetShearProbes().Cast<IShear>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableCaliperLines() {
            return GetCaliperLines().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableScaleCaliperLines() {
            return GetScaleCaliperLines().Cast<ILine>().ToArray();
        }

        ///<inheritdoc/>
        public ILine[] GetRenderableTorsionProbes() {
            return GetTorsionProbes().Cast<ILine>().ToArray();
        }
        #endregion

        /// <summary>
        /// Handles the <see cref="OnDeserializedAttribute"/> attribute.
        /// Creates a new list if the input stream does not contain any deformed primitives (like a lazy reference).
        /// </summary>
        /// <param name="context">A streaming context structure.</param>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context) {
            // Data-contract deserialization runs neither field initializers nor constructors, so a
            // stream without the "P" member would leave this list null. Restoring an empty list
            // here keeps every method that iterates it from failing on such input.
            if (this._deformedPrimitives == null) {
                this._deformedPrimitives = new List<DeformedPrimitiveBase>();
            }
        }

        /// <summary>
        /// Updates all correlable points within the tracking data set regardless of its type.
        /// Please note that the points are expected to follow the same order as returned
        /// by <see cref="ReferenceTrackedData.GetAllPoints()"/>.
        /// </summary>
        /// <param name="pts">A collection of all correlated points following the expected order.</param>
        public void UpdateCorrelablePoints(IReadOnlyList<DoublePoint> pts) {
            // All primitives share one queue and each takes its own points from the front, in list
            // order. The order of the input must therefore match the order of the primitives
            // exactly. For example, two point probes with one point each plus a line probe with
            // two points consume 4 points in total.
            var points = new Queue<DoublePoint>(pts);
            _deformedPrimitives.ForEach((item) => item.UpdateCorrelablePoints(points, false));
            // Leftover points mean the input did not match the primitive layout. Primitives
            // already updated keep their new values when this throws, because the check runs only
            // after all of them have consumed their points.
            if (points.Count != 0) throw new InvalidOperationException("All points must be used.");
        }

        /// <summary>
        /// Updates all correlable points within the tracking data set depending on its type.
        /// Please note that the points are expected to follow the same order as returned
        /// by <see cref="ReferenceTrackedData.GetAllPoints(PrimitiveType)"/>.
        /// </summary>
        /// <param name="pts">A collection of all correlated points following the expected order.</param>
        /// <param name="type">A value determining the type of primitives to be updated.</param>
        public void UpdateCorrelablePoints(IReadOnlyList<DoublePoint> pts, PrimitiveType type) {
            var points = new Queue<DoublePoint>(pts);
            // Only primitives of the given type take part, in the order they have in the full
            // list. The input must therefore hold exactly the points of that type's subset. Here
            // true is passed to each primitive, while the untyped overload passes false.
            _deformedPrimitives.Where(item => item.Type == type).ForEach((item) => item.UpdateCorrelablePoints(points, true));
            // The leftover check runs only after the update, so it is not atomic. Primitives of
            // the type that were already updated stay updated when this throws.
            if (points.Count != 0) throw new InvalidOperationException("All points must be used.");
        }

        /// <summary>
        /// Updates all standard deviations within the tracking data set regardless of its type.
        /// Please note that the points are expected to follow the same order as returned
        /// by <see cref="ReferenceTrackedData.GetAllPoints()"/>.
        /// </summary>
        /// <param name="stdDeviations">A collection of all standard deviations following the expected order.</param>
        public void UpdateStandardDeviations(IReadOnlyList<DoublePoint> stdDeviations) {
            // These follow the same shared-queue rule as the correlable points. Each primitive
            // takes its deviations from the front in list order, so the sequence must line up with
            // the point order.
            var deviations = new Queue<DoublePoint>(stdDeviations);
            _deformedPrimitives.ForEach((item) => item.UpdateStandardDeviations(deviations, false));
            if (deviations.Count != 0) throw new InvalidOperationException("All deviations must be used.");
        }

        /// <summary>
        /// Updates all standard deviations within the tracking data set depending on its type.
        /// Please note that the points are expected to follow the same order as returned
        /// by <see cref="ReferenceTrackedData.GetAllPoints(PrimitiveType)"/>.
        /// </summary>
        /// <param name="stdDeviations">A collection of all standard deviations following the expected order.</param>
        /// <param name="type">A value determining the type of primitives to be updated.</param>
        public void UpdateStandardDeviations(IReadOnlyList<DoublePoint> stdDeviations, PrimitiveType type) {
            var deviations = new Queue<DoublePoint>(stdDeviations);
            // The filtered subset keeps list order, so the deviations must match the point order
            // for this type only.
            _deformedPrimitives.Where(item => item.Type == type).ForEach((item) => item.UpdateStandardDeviations(deviations, true));
            if (deviations.Count != 0) throw new InvalidOperationException("All deviations must be used.");
        }

        /// <summary>
        /// Retrieves all measured points within the tracking data set regardless of its type.
        /// Ordering of the points is controlled by <see cref="DeformedPrimitiveBase.AppendAllMeasuredPoints"/> method.
        /// </summary>
        /// <param name="reasonIsMotionRemoval">Determines if data is obtained for motion removal.</param>
        /// <returns>A collection of all measured points sorted by the internal primitives order.</returns>
        public DoublePoint[] GetAllPoints(Boolean reasonIsMotionRemoval = false) {
            // The queue here only collects points in order. The resulting array is laid out as the
            // primitive list and is the layout that UpdateAllPoints reads back. The motion-removal
            // flag is passed to every primitive, so getting and updating must use the same flag
            // value for the layouts to match.
            var points = new Queue<DoublePoint>();
            AllPrimitives.ForEach((p) => p.AppendAllMeasuredPoints(points, reasonIsMotionRemoval));
            return points.ToArray();
        }

        /// <summary>
        /// Retrieves all temperature mapped points within the tracking data set regardless of its type.
        /// Ordering of the points is controlled by <see cref="ITemperatureMapped.AppendTemperatureMappedPoints"/> method.
        /// </summary>
        /// <returns>A collection of all temperature mapped points sorted by the internal primitives order.</returns>
        public DoublePoint[] GetAllTemperatureMappedPoints() {
            var points = new Queue<DoublePoint>();
            // Only primitives that implement ITemperatureMapped contribute points; all others are
            // skipped. The resulting order is also the order UpdateTemperatures and
            // UpdateExtensions consume.
            AllPrimitives.OfType<ITemperatureMapped>().ForEach((p) => p.AppendTemperatureMappedPoints(points));
            return points.ToArray();
        }

        /// <summary>
        /// Updates all measured points within the tracking data set regardless of its type.
        /// Please note that the points are expected to follow the same order as returned
        /// by <see cref="GetAllPoints"/>.
        /// </summary>
        /// <param name="points">A collection of all measured points following the expected order.</param>
        /// <param name="reasonIsMotionRemoval">Determines if data is obtained for motion removal.</param>
        public void UpdateAllPoints(IEnumerable<DoublePoint> points, Boolean reasonIsMotionRemoval = false) {
            // The null check happens before any primitive is touched, so a null argument leaves
            // all data unchanged.
            if (points == null) throw new ArgumentNullException("points");
            // The sequence is enumerated exactly once into the queue, so a lazy sequence is not
            // re-evaluated per primitive.
            var queue = new Queue<DoublePoint>(points);
            AllPrimitives.ForEach((p) => p.UpdateAllMeasuredPoints(queue, reasonIsMotionRemoval));
        }

        /// <summary>
        /// Updates all temperatures within the tracking data set regardless of its type.
        /// Please note that the temperatures are expected to follow the same order as returned
        /// by <see cref="GetAllTemperatureMappedPoints()"/>.
        /// </summary>
        /// <param name="temperatures">A collection of all temperatures following the expected order.</param>
        public void UpdateTemperatures(IEnumerable<Double?> temperatures) {
            if (temperatures == null) throw new ArgumentNullException("temperatures");
            // Entries may be null. They are handed on to the primitives as they are, one queue
            // shared by all temperature-mapped primitives in list order.
            var queue = new Queue<Double?>(temperatures);
            foreach(var item in AllPrimitives.OfType<ITemperatureMapped>()) item.UpdateTemperatures(queue);
        }

        /// <summary>
        /// Updates all extensions within the tracking data set regardless of its type.
        /// Please note that the extensions are expected to follow the same order as returned
        /// by <see cref="GetAllTemperatureMappedPoints()"/>.
        /// </summary>
        /// <param name="extensions">A collection of all extensions following the expected order.</param>
        public void UpdateExtensions(IEnumerable<Double?> extensions) {
            if (extensions == null) throw new ArgumentNullException("extensions");
            // Extensions use the same layout as temperatures: the temperature-mapped primitives in
            // list order.
            var queue = new Queue<Double?>(extensions);
            foreach (var item in AllPrimitives.OfType<ITemperatureMapped>()) item.UpdateExtensions(queue);
        }

        /// <summary>
        /// Saves data of area-based tracked geometries such as <see cref="DeformedGridArea"/> and <see cref="DeformedPivField"/>
        /// to the underlying <see cref="BinaryWriter"/> stream.
        /// </summary>
        /// <param name="type">A value determining the type of primitives to be saved.</param>
        /// <param name="writer">A <see cref="BinaryWriter"/> stream used to save the data.</param>
        public void SaveAreaData(PrimitiveType type, BinaryWriter writer) {
            // The index -1 matters only as a placeholder. Just the grid area, thermal grid area
            // and PIV field cases ignore the index, and they return the first primitive of that
            // type. For every other type the index is out of range, so the lookup yields null and
            // this throws.
            var area = FindPrimitiveByTypeIndex(type, -1) as ComputedPolygonArea;
            // A null result also covers an area type with no such primitive in the list, or a
            // primitive that is not a ComputedPolygonArea. In every case nothing is written to the
            // stream.
            if (area == null) throw new NotSupportedException("Primitive does not contain any full-field data!");
            area.SaveData(writer);
        }

        /// <summary>
        /// Loads data of area-based tracked geometries such as <see cref="DeformedGridArea"/> and <see cref="DeformedPivField"/>
        /// from the underlying <see cref="BinaryReader"/> stream.
        /// </summary>
        /// <param name="type">A value determining the type of primitives to be loaded.</param>
        /// <param name="reader">A <see cref="BinaryReader"/> stream used to load the data.</param>
        /// <param name="useLegacyFormat">Determines whether the data is stored in the legacy format.</param>
        public void LoadAreaData(PrimitiveType type, BinaryReader reader, Boolean useLegacyFormat) {
            // The type is resolved before the reader is touched. An unsupported type therefore
            // throws without consuming any bytes from the stream.
            var area = FindPrimitiveByTypeIndex(type, -1) as ComputedPolygonArea;
            if (area == null) throw new NotSupportedException("Primitive does not contain any full-field data!");
            // The legacy flag is passed through as it is. The reader must be positioned at data
            // written for this same area type.
            area.LoadData(reader, useLegacyFormat);
        }


        /// <summary>
        /// A protected parameterless constructor to be used by derived classes.
        /// </summary>
        protected DeformedTrackedData() { }

        /// <summary>
        /// A protected constructor to be used by derived classes to create a new instance from a safe manner
        /// based on a corresponding ancestor tracked data instance.
        /// </summary>
        /// <param name="referenceData">An instance of <see cref="ReferenceTrackedData"/> containing an ancestor for this new object.</param>
        /// <param name="primitivesCategory">A value determining which type of primitives we are currently trying to copy.</param>
        protected DeformedTrackedData(ReferenceTrackedData referenceData, DeformedPrimitiveCategory primitivesCategory) {
            // Reference order is kept for the primitives that are created. A primitive for which
            // Create returns null is skipped, so the deformed list can be shorter than the
            // reference list. Later index-based checks compare positions in these two lists.
            foreach (var p in referenceData.AllPrimitives) {
                var d = DeformedPrimitiveBase.Create(p, primitivesCategory);
                if (d != null) _deformedPrimitives.Add(d);
            }
        }

        /// <summary>
        /// Container for all deformed primitives contained within the underlying tracked data structure.
        /// </summary>
        [DataMember(Name = "P")]
        private List<DeformedPrimitiveBase> _deformedPrimitives = new List<DeformedPrimitiveBase>();

        /// <summary>
        /// Read-only accessor to all deformed primitives contained within the underlying tracked data structure.
        /// </summary>
        public ReadOnlyCollection<DeformedPrimitiveBase> AllPrimitives { get { return _deformedPrimitives.AsReadOnly(); } }

        /// <summary>
        /// Read-only flag indicating whether there are any valid results available within the collected data;
        /// </summary>
        public Boolean ValidResultsAvailable { get { return AllPrimitives.Any((item) => item.IsValid); } }

        /// <summary>
        /// Read-only flag indicating whether there are any full-field results available within the collected data;
        /// </summary>
        public Boolean FullfieldResultsAvailable {
            get {
                // Only the first primitive of each area type is inspected. An area that exists but
                // has zero grid points does not count as full-field results.
                var gridArea = GetGridArea();
                var pivField = GetPivField();
                var thermalArea = GetThermalGridArea();
                // This is true as soon as any one of the three areas has at least one grid point.
                return (gridArea != null && gridArea.GridPoints.Length > 0) || 
                       (pivField != null && pivField.GridPoints.Length > 0) || 
                       (thermalArea != null && thermalArea.GridPoints.Length > 0);
            }
        }

        #region Snappers

        /// <summary>
        /// Retrieves a collection of measured point probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured point probes.</returns>
        public DeformedPointProbe[] GetPointProbes() { return GetPrimitivesOfType<DeformedPointProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured rigid plane probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured rigid plane probes.</returns>
        public DeformedRigidPlaneProbe[] GetRigidPlaneProbes() { return GetPrimitivesOfType<DeformedRigidPlaneProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured calibration probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured calibration probes.</returns>
        public DeformedCalibrationProbe[] GetCalibrationProbes() { return GetPrimitivesOfType<DeformedCalibrationProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured calibration lines using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured calibration lines.</returns>
        public DeformedCalibrationLine[] GetCalibrationLines() { return GetPrimitivesOfType<DeformedCalibrationLine>(); }

        /// <summary>
        /// Retrieves a collection of measured line probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured line probes.</returns>
        public DeformedLineProbe[] GetLineProbes() { return GetPrimitivesOfType<DeformedLineProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured chain probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured chain probes.</returns>
        public DeformedChainProbe[] GetChainProbes() { return GetPrimitivesOfType<DeformedChainProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured polyline probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured polyline probes.</returns>
        public DeformedPolylineProbe[] GetPolylineProbes() { return GetPrimitivesOfType<DeformedPolylineProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured force gauges using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured force gauges.</returns>
        public DeformedForceGauge[] GetForceGauges() { return GetPrimitivesOfType<DeformedForceGauge>(); }

        /// <summary>
        /// Retrieves a collection of measured strain gauges using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured strain gauges.</returns>
        public DeformedStrainGauge[] GetStrainGauges() { return GetPrimitivesOfType<DeformedStrainGauge>(); }

        /// <summary>
        /// Retrieves a collection of measured neck gauges using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured neck gauges.</returns>
        public DeformedNeckGauge[] GetNeckGauges() { return GetPrimitivesOfType<DeformedNeckGauge>(); }

        /// <summary>
        /// Retrieves a collection of measured surfaces using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured surfaces.</returns>
        public DeformedSurface[] GetSurfaces() { return GetPrimitivesOfType<DeformedSurface>(); }

        /// <summary>
        /// Retrieves a grid area using the collected tracking data.
        /// </summary>
        /// <returns>A collected grid area.</returns>
        public DeformedGridArea GetGridArea() { return GetPrimitivesOfType<DeformedGridArea>().FirstOrDefault(); }

        /// <summary>
        /// Retrieves a PIV ifield  using the collected tracking data.
        /// </summary>
        /// <returns>A collected PIV field.</returns>
        public DeformedPivField GetPivField() { return GetPrimitivesOfType<DeformedPivField>().FirstOrDefault(); }

        /// <summary>
        /// Retrieves a thermal grid area using the collected tracking data.
        /// </summary>
        /// <returns>A collected thermal grid area.</returns>
        public DeformedThermalGridArea GetThermalGridArea() { return GetPrimitivesOfType<DeformedThermalGridArea>().FirstOrDefault(); }

        /// <summary>
        /// Retrieves a collection of measured point groups using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured point groups.</returns>
        public DeformedPointGroup[] GetPointGroups() { return GetPrimitivesOfType<DeformedPointGroup>(); }

        /// <summary>
        /// Retrieves a collection of measured thermal probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured thermal probes.</returns>
        public DeformedThermalProbe[] GetThermalProbes() { return GetPrimitivesOfType<DeformedThermalProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured crack probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured crack probes.</returns>
        public DeformedCrackProbe[] GetCrackProbes() { return GetPrimitivesOfType<DeformedCrackProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured angle probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured angle probes.</returns>
        public DeformedAngleProbe[] GetAngleProbes() { return GetPrimitivesOfType<DeformedAngleProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured shear probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured shear probes.</returns>
        public DeformedShearProbe[] GetShearProbes() { return GetPrimitivesOfType<DeformedShearProbe>(); }

        /// <summary>
        /// Retrieves a collection of measured caliper lines using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured caliper lines.</returns>
        private SceneCaliperLine[] GetCaliperLines() { return GetPrimitivesOfType<SceneCaliperLine>(); }

        /// <summary>
        /// Retrieves a collection of measured scale caliper lines using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured scale caliper lines.</returns>
        private SceneScaleCaliperLine[] GetScaleCaliperLines() { return GetPrimitivesOfType<SceneScaleCaliperLine>(); }

        /// <summary>
        /// Retrieves a collection of measured torsion probes using the collected tracking data.
        /// </summary>
        /// <returns>A collection of measured torsion probes.</returns>
        public DeformedTorsionProbe[] GetTorsionProbes() { return GetPrimitivesOfType<DeformedTorsionProbe>(); }

        #endregion

        #region Generic methods

        /// <summary>
        /// Retrieves a generic collection of primitives from the internal list.
        /// </summary>
        /// <typeparam name="T">A type of primitives we are seeking for.</typeparam>
        /// <returns>A collection of requested primitives.</returns>
        public T[] GetPrimitivesOfType<T>() { return _deformedPrimitives.OfType<T>().ToArray(); }

        #endregion

        /// <summary>
        /// Checks if the underlying collected data is consistent to the supplied reference data.
        /// </summary>
        /// <param name="referenceInfo">Reference data to be used for comparison.</param>
        /// <exception cref="InvalidOperationException">When the underlying data is inconsistent with the supplied reference data.</exception>
        public void CheckConsistency(ReferenceTrackedData referenceInfo) {
            var items = referenceInfo.AllPrimitives;
            // The loop runs over this collection's length only, so trailing extra reference
            // primitives pass the check. For example, with reference [PointProbe, LineProbe,
            // GridArea], the list [PointProbe, LineProbe] passes, while [PointProbe, GridArea]
            // throws at position 1.
            for (Int32 i = 0; i < _deformedPrimitives.Count; ++i) {
                if (i >= items.Count || _deformedPrimitives[i].Type != items[i].Type) throw new InvalidOperationException("Collections of primitives are inconsistent with each other.");
            }
        }

        /// <summary>
        /// Checks if the underlying collected data is consistent to the supplied reference data.
        /// </summary>
        /// <param name="referenceData">Reference data to be used for comparison.</param>
        /// <exception cref="InvalidOperationException">When the underlying data is inconsistent with the supplied reference data.</exception>
        internal void CheckConsistency(DeformedTrackedData referenceData) {
            // This applies the same positional rule against another deformed set. The other set
            // may be longer, but every position present here must match in type.
            for (Int32 i = 0; i < _deformedPrimitives.Count; ++i) {
                if (i >= referenceData._deformedPrimitives.Count || _deformedPrimitives[i].Type != referenceData._deformedPrimitives[i].Type) throw new InvalidOperationException("Collections of primitives are inconsistent with each other.");
            }
        }

        /// <summary>
        /// Attempts to locate a tracked primitive based on its overall type and index. The method also
        /// attempts to prevent runtime faults, when at least one of the requested primitives have not
        /// been computed yet (when some tracked geometries are not available).
        /// </summary>
        /// <param name="type">A value determining the type of primitive we are seeking for.</param>
        /// <param name="primitiveIndex">A zero-based index of a primitive to be returned; -1 for area-based trackers.</param>
        /// <returns>A <see cref="DeformedPrimitiveBase"/> instance or null, if not computed.</returns>
        protected DeformedPrimitiveBase FindPrimitiveByTypeIndex(PrimitiveType type, Int32 primitiveIndex) {
            // The index is ignored for the three area types, which always return the first (or
            // only) area or null. A type not listed here throws instead of returning null.
            switch (type) {
                case PrimitiveType.PointProbe: return GetPrimitiveOrNullWhenNotComputed(GetPointProbes(), primitiveIndex);
                case PrimitiveType.RigidPlaneProbe: return GetPrimitiveOrNullWhenNotComputed(GetRigidPlaneProbes(), primitiveIndex);
                case PrimitiveType.CalibrationProbe: return GetPrimitiveOrNullWhenNotComputed(GetCalibrationProbes(), primitiveIndex);
                case PrimitiveType.LineProbe: return GetPrimitiveOrNullWhenNotComputed(GetLineProbes(), primitiveIndex);
                case PrimitiveType.ChainProbe: return GetPrimitiveOrNullWhenNotComputed(GetChainProbes(), primitiveIndex);
                case PrimitiveType.PolylineProbe: return GetPrimitiveOrNullWhenNotComputed(GetPolylineProbes(), primitiveIndex);
                case PrimitiveType.ForceGauge: return GetPrimitiveOrNullWhenNotComputed(GetForceGauges(), primitiveIndex);
                case PrimitiveType.StrainGauge: return GetPrimitiveOrNullWhenNotComputed(GetStrainGauges(), primitiveIndex);
                case PrimitiveType.NeckGauge: return GetPrimitiveOrNullWhenNotComputed(GetNeckGauges(), primitiveIndex);
                case PrimitiveType.Surface: return GetPrimitiveOrNullWhenNotComputed(GetSurfaces(), primitiveIndex);
                case PrimitiveType.GridArea: return GetGridArea();
                case PrimitiveType.ThermalGridArea: return GetThermalGridArea();
                case PrimitiveType.PivField: return GetPivField();
                case PrimitiveType.PointGroup: return GetPrimitiveOrNullWhenNotComputed(GetPointGroups(), primitiveIndex);
                case PrimitiveType.ThermalProbe: return GetPrimitiveOrNullWhenNotComputed(GetThermalProbes(), primitiveIndex);
                case PrimitiveType.CrackProbe: return GetPrimitiveOrNullWhenNotComputed(GetCrackProbes(), primitiveIndex);
                case PrimitiveType.AngleProbe: return GetPrimitiveOrNullWhenNotComputed(GetAngleProbes(), primitiveIndex);
                case PrimitiveType.ShearProbe: return GetPrimitiveOrNullWhenNotComputed(GetShearProbes(), primitiveIndex);
                case PrimitiveType.CaliperLine: return GetPrimitiveOrNullWhenNotComputed(GetCaliperLines(), primitiveIndex);
                case PrimitiveType.ScaleCaliperLine: return GetPrimitiveOrNullWhenNotComputed(GetScaleCaliperLines(), primitiveIndex);
                case PrimitiveType.TorsionProbe: return GetPrimitiveOrNullWhenNotComputed(GetTorsionProbes(), primitiveIndex);
                default: throw new InvalidOperationException("Invalid probe type.");
            }
        }

        /// <summary>
        /// Expects <paramref name="primitives"/> see <paramref name="index"/> and if not valid 'null' is returned.
        /// In such a manner all unfinished procedures should not cause runtime faults or similar problems. 
        /// </summary>
        /// <param name="primitives">A collection of primitives to be loaded from.</param>
        /// <param name="index">A zero-based primitive index; -1 for area-based trackers.</param>
        /// <returns>A <see cref="DeformedPrimitiveBase"/> instance or null, if primitive is not computed.</returns>
        private static DeformedPrimitiveBase GetPrimitiveOrNullWhenNotComputed(IReadOnlyList<DeformedPrimitiveBase> primitives, Int32 index) {
            // Both a negative index and an index past the end yield null rather than an exception.
            // For example, with 3 primitives, indices -1 and 3 return null and 0 to 2 return an
            // item.
            if (0 > index || index >= primitives.Count) return null;
            return primitives[index];
        }

        /// <summary>
        /// Retrieves a collection of width-tracked lines from underlying supported primitives.
        /// </summary>
        /// <value>A collection of width-tracked lines.</value>
        public DoubleLine[] WidthTrackedLines {
            get {
                var lines = new Queue<DoubleLine>();
                // Only IWidthTrackable primitives contribute, appended in list order. This is the
                // order UpdateWidthLines expects.
                _deformedPrimitives.OfType<IWidthTrackable>().ForEach((primitive) => primitive.AppendWidthTrackedLine(lines));
                return lines.ToArray();
            }
        }

        /// <summary>
        /// Retrieves a collection of additional width lines from underlying supported primitives.
        /// </summary>
        /// <value>A collection of additional width lines.</value>
        public DoubleLine[][] WidthLines {
            get {
                var lines = new Queue<DoubleLine[]>();
                _deformedPrimitives.OfType<IWidthTrackable>().ForEach((primitive) => primitive.AppendWidthLines(lines));
                return lines.ToArray();
            }
        }
        
        /// <summary>
        /// Updates a collection of width lines within the underlying supported primitives.
        /// </summary>
        /// <param name="lns">A collection of lines to be updated.</param>
        public void UpdateWidthLines(DoubleLine[][] lns) {
            // The outer array must list the line groups in the same primitive order as WidthLines.
            // A null array makes the Queue constructor throw before any primitive is changed.
            var lines = new Queue<DoubleLine[]>(lns);
            _deformedPrimitives.OfType<IWidthTrackable>().ForEach((primitive) => primitive.UpdateWidthLines(lines));
            // The leftover check runs after the update, so primitives already given lines keep
            // them when this throws.
            if (lines.Count != 0) throw new InvalidOperationException("All lines must be used.");
        }

        /// <summary>
        /// Provides access to edge rectangles from all underlying primitives.
        /// </summary>
        public DoubleRectangle[] EdgeRectangles {
            get {
                var rectangles = new Queue<DoubleRectangle>();
                // Rectangles are gathered from IEdgeTrackable primitives in list order; other
                // primitives add nothing.
                _deformedPrimitives.OfType<IEdgeTrackable>().ForEach((primitive) => primitive.AppendEdgeRectangles(rectangles));
                return rectangles.ToArray();
            }
        }

        /// <summary>
        /// Provides access to edge rectangle middle lines from all underlying primitives.
        /// </summary>
        public DoubleLine[] EdgeRectangleMiddleLines {
            get {
                var lines = new Queue<DoubleLine>();
                // The middle lines follow the same IEdgeTrackable list order as the rectangles.
                _deformedPrimitives.OfType<IEdgeTrackable>().ForEach((primitive) => primitive.AppendEdgeRectangleMiddleLines(lines));
                return lines.ToArray();
            }
        }

        /// <summary>
        /// Provides access to edge lines from all underlying primitives.
        /// </summary>
        public DoubleLine[][] EdgeLines {
            get {
                var lines = new Queue<DoubleLine[]>();
                // The groups come out in IEdgeTrackable list order, which is the layout
                // UpdateEdgeLines consumes.
                _deformedPrimitives.OfType<IEdgeTrackable>().ForEach((primitive) => primitive.AppendEdgeLines(lines));
                return lines.ToArray();
            }
        }

        /// <summary>
        /// Updates a collection of edge lines within the underlying supported primitives.
        /// </summary>
        /// <param name="lns">A collection of lines to be updated.</param>
        public void UpdateEdgeLines(DoubleLine[][] lns) {
            // The groups must follow the same order as EdgeLines. Each edge-trackable primitive
            // takes its groups from the front of the shared queue.
            var lines = new Queue<DoubleLine[]>(lns);
            _deformedPrimitives.OfType<IEdgeTrackable>().ForEach((primitive) => primitive.UpdateEdgeLines(lines));
            // Unused groups mean a layout mismatch. Primitives already updated stay updated when
            // this throws.
            if (lines.Count != 0) throw new InvalidOperationException("All lines must be used.");
        }
    }
}
