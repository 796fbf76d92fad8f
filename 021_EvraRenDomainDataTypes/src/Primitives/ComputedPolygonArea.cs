/*
 * Holds a computed polygonal area: one position per grid point plus per-point value and vector
 * tables, stored averages and grouped triangles. The constructor sizes or copies the grid from a
 * reference area. Binary save and load write and read the grid, then Values, then Vectors, in that
 * fixed order. Queue-based update methods consume points or temperatures in the same grid order
 * their append counterparts enqueue them. GetGraphData turns the tables into graph units for
 * whole-area, per-point and per-sector selectors. Data-contract deserialization must run before
 * LoadData, because the deserialization hook sets the flag that LoadData uses to correct legacy
 * strain values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Sobriety.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Base implementation of ComputedPrimitive describing any Polygonal area
    /// </summary>
    [DataContract(Name = "PA")]
    public abstract class ComputedPolygonArea : DeformedPrimitiveBase, IGridData, IVectorData, IMeasuredOnce, IBinaryExportable, ICsvAreaValueExportable, ITemperatureMapped
    {
        /// <summary>
        /// Initializes a new instance of computed area.
        /// </summary>
        /// <param name="refArea">The reference area to copy the positions from.</param>
        /// <param name="primitiveCategory">Defines overall category of primitives</param>
        internal ComputedPolygonArea(
            ReferencePolygonalArea refArea,
            DeformedPrimitiveCategory primitiveCategory)
        {
            // Thermal grid references always have their positions copied. Other references are
            // copied only for the copied-image category when they are not decorators. In every
            // other case the grid is a fresh array of the same length whose entries are not filled
            // here.
            if (refArea is ReferenceThermalGridArea)
            {
                // ToArray gives this primitive its own array, so the in-place writes in
                // UpdatePoints and LoadData do not touch the reference area's collection.
                GridPoints = refArea.GridPoints.ToArray();
            }
            else if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive && !refArea.IsDecorator)
            {
                GridPoints = refArea.GridPoints.ToArray();
            }
            else
            {
                GridPoints = new DoublePoint[refArea.NumberOfGridPoints];
            }

            // An empty jagged array lets Triangles flatten to an empty array instead of failing
            // before any triangles are assigned.
            GroupedTriangles = new Vector3<int>[0][];
            // The tables start empty. OnValuesDeserialized re-creates the same defaults, because
            // data-contract deserialization does not run this constructor.
            Values = new TableOfValues();
            Vectors = new TableOfVectors();
            Averages = new TableOfAverages();
        }

        #region "Properties"

        /// <summary>
        /// Gets the values of the grid.
        /// </summary>
        /// <value>The grid values.</value>
        public TableOfValues Values
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates whether this Computed Area is valid.
        /// </summary>
        public override bool IsValid
        {
            // The area counts as valid when at least one grid point is valid, so an empty grid is
            // never valid.
            get { return GridPoints.Any(p => p.IsValid); }
        }

        #endregion

        #region "Export to binary / Import from binary"

        /// <summary>
        /// Saves the data in a binary manner.
        /// </summary>
        /// <param name="writer">Writer for saving information.</param>
        public void SaveData(BinaryWriter writer)
        {
            // Layout is an int32 count, then for each point a bool flag followed by X, Y and Z
            // only when the point is valid, then the Values table and the Vectors table. LoadData
            // reads back in exactly this order.
            var gridLength = GridPoints.Length;
            writer.Write(gridLength);
            for (int i = 0; i < gridLength; i++)
            {
                var gridPoint = GridPoints[i];
                writer.Write(gridPoint.IsValid);
                // An invalid point costs only its flag byte. For example, three points with the
                // middle one invalid take 4 + 25 + 1 + 25 = 55 bytes before the tables begin.
                if (gridPoint.IsValid)
                {
                    writer.Write(gridPoint.X);
                    writer.Write(gridPoint.Y);
                    writer.Write(gridPoint.Z);
                }
            }

            Values.SaveData(writer);
            Vectors.SaveData(writer);
        }

        /// <summary>
        /// Loads the grid from a binary reader.
        /// </summary>
        /// <param name="reader">Reader to use for loading.</param>
        /// <param name="useLegacyFormat">Indicates if values need to be loaded in a legacy format.</param>
        public void LoadData(BinaryReader reader, bool useLegacyFormat)
        {
            var gridLength = reader.ReadInt32();
            // The whole array is replaced. Entries whose flag reads false keep the array's default
            // element and get no coordinates back.
            GridPoints = new DoublePoint[gridLength];
            for (int i = 0; i < gridLength; i++)
            {
                if (reader.ReadBoolean())
                {
                    var x = reader.ReadDouble();
                    var y = reader.ReadDouble();
                    var z = reader.ReadDouble();
                    GridPoints[i] = new DoublePoint(x, y, z);
                }
            }

            // The tables follow the grid in the same order SaveData wrote them, so swapping these
            // two calls would misread the stream.
            Values.LoadData(reader, useLegacyFormat);
            Vectors.LoadData(reader, useLegacyFormat);

            // The flag is set only by OnValuesDeserialized when the deserialized data was not yet
            // strain-corrected. It is cleared after the correction, so a second LoadData does not
            // correct the values twice.
            if (_fixLoadedStrainValues)
            {
                Values.UpdateLegacyStrainValues();
                _fixLoadedStrainValues = false;
            }
        }
        #endregion

        #region "Export to CSV"

        /// <summary>
        /// Gets extracted values for export to CSV.
        /// </summary>
        /// <param name="extractXyCoordinates">Indicates if X and Y coordinates should be extracted.</param>
        /// <param name="extractZCoordinate">Indicates if Z coordinate should be extracted.</param>
        /// <param name="extractedDataOrNull">The extracted data, or <c>null</c> to extract nothing.</param>
        /// <param name="decimalFormat">Decimal format to use for parsing floating-point values.</param>
        /// <returns>A collection of string collections in order specified by the provided data types. In case of
        /// polygonal areas, points are on the left side, data is on the right side.</returns>
        public IEnumerable<IEnumerable<string>> ExtractCsvValues(
            bool extractXyCoordinates,
            bool extractZCoordinate,
            ICollection<GraphDataValueType> extractedDataOrNull,
            string decimalFormat)
        {
            // Each grid point becomes one row, in grid order. The row holds X and Y, then Z, then
            // one cell per requested data type in the collection's enumeration order. Missing
            // coordinates become empty strings.
            var result = new List<List<string>>();
            for (var i = 0; i < GridPoints.Length; i++)
            {
                var list = new List<string>();
                if (extractXyCoordinates)
                {
                    list.Add(GridPoints[i].NullableX?.ToString(decimalFormat) ?? string.Empty);
                    list.Add(GridPoints[i].NullableY?.ToString(decimalFormat) ?? string.Empty);
                }

                if (extractZCoordinate)
                {
                    list.Add(GridPoints[i].NullableZ?.ToString(decimalFormat) ?? string.Empty);
                }

                if (extractedDataOrNull != null)
                {
                    // A value cell is empty when the point is invalid, the type has no table, or
                    // the table is shorter than the grid. For example, with 5 grid points and 3
                    // values, rows 3 and 4 get empty cells.
                    var valid = GridPoints[i].IsValid;
                    foreach (var graphDataValueType in extractedDataOrNull)
                    {
                        var values = Values.Get(graphDataValueType);
                        if (!valid || values == null || i >= values.Length)
                        {
                            list.Add(string.Empty);
                        }
                        else
                        {
                            list.Add(values[i]?.ToString(decimalFormat) ?? string.Empty);
                        }
                    }
                }

                result.Add(list);
            }

            return result;
        }

        #endregion

        #region IGridData implementation

        /// <summary>
        /// Gets grid points.
        /// </summary>
        /// <value>The grid.</value>
        public DoublePoint[] GridPoints { get; private set; }

        /// <summary>
        /// Gets triangles which are computed and valid
        /// </summary>
        public Vector3<int>[] Triangles => GroupedTriangles.SelectMany(item => item).ToArray();

        /// <summary>
        /// Gets grouped triangles which are computed and valid.
        /// </summary>
        /// <value>Computed triangles.</value>
        public Vector3<int>[][] GroupedTriangles { get; set; }

        #endregion

        #region "IVectorData implementation"

        /// <summary>
        /// Gets the measured vectors for this primitive.
        /// </summary>
        /// <value>The measured vectors.</value>
        public TableOfVectors Vectors
        {
            get;
            set;
        }
        #endregion

        #region ISelectedAreaPrimitive methods

        /// <summary>
        /// Gets the values of the grid for the selected type.
        /// </summary>
        /// <param name="selectedDataType">Type of the selected data.</param>
        /// <returns>The values of the grid for the selected type.</returns>
        public double?[] GetValues(GraphDataValueType selectedDataType)
        {
            return Values.Get(selectedDataType);
        }

        /// <summary>
        /// Gets the values for the path
        /// </summary>
        /// <param name="path">Selected Path to get the values of</param>
        /// <param name="selectedDataType">Type of the selected data.</param>
        /// <returns>The values of the grid for the selected type and path.</returns>
        public double?[] GetValues(ISelectedPath path, GraphDataValueType selectedDataType)
        {
            // Each path point is interpolated on its own, so the result has the same length and
            // order as path.Points.
            var gridValues = GetValues(selectedDataType);

            return path.Points.Select(p => GetSelectedPointValue(p, gridValues)).ToArray();
        }

        /// <summary>
        /// Gets the interpolated strain value of the grid at a given selected point
        /// </summary>
        /// <param name="point">The point to interpolate</param>
        /// <param name="gridValues">Values of the grid of the ComputedPolygonArea</param>
        /// <returns>The value at the selected point</returns>
        public static double? GetSelectedPointValue(ISelectedPoint point, double?[] gridValues)
        {
            // A single associated id that lies beyond the values or has a null value makes the
            // whole interpolated result null.
            if (point == null || point.AssociatedGridPoints.Any(id => gridValues.Length <= id || gridValues[id] == null))
            {
                return default(double?);
            }

            // Ids are paired with weights by position and the weighted values are summed, with no
            // normalization. For example, ids {4, 7} with weights {0.25, 0.75} and values 10 and
            // 20 give 2.5 + 15 = 17.5.
            return point.AssociatedGridPoints
                .Zip(point.AssociatedGridPointsWeights, (a, b) => new { Id = a, Weight = b })
                .Select(a =>
                {
                    var weight = a.Weight;
                    var value = gridValues[a.Id];
                    if (value == null)
                    {
                        return default(double?);
                    }
                    return weight * value.GetValueOrDefault();
                })
                .Sum();
        }
        #endregion

        #region "Averages"

        /// <summary>
        /// Gets averages of some type which are computed for specified region.
        /// </summary>
        [DataMember(Name = "A")]
        public TableOfAverages Averages
        {
            get;
            set;
        }
        #endregion

        #region "IDeformedPrimitive implementation"

        /// <summary>
        /// Gets graph data for selectors defined by reference primitive info.
        /// </summary>
        /// <param name="refPrimitiveInfo">The reference primitive info.</param>
        /// <param name="refPrimitiveData">The reference primitive data.</param>
        /// <returns>Values for graph.</returns>
        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo,
            DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            for (int i = 0; i < refPrimitiveInfo.SelectedValueTypes.Count; i++)
            {
                Console.WriteLine(refPrimitiveInfo.SelectedValueTypes.ToList()[i]);
            }
            Console.WriteLine(GridPoints.Length);
            Console.WriteLine(GridPoints.Count(e => e.IsValid));
            Console.WriteLine(Triangles.Length);
            //Computing IR Images differences
            var refInfo = refPrimitiveInfo as ReferencePolygonalArea;
            if (refInfo == null)
                throw new NotSupportedException("Invalid reference primitive type.");

            // When the reference data is a thermal grid, the per-point temperature change (current
            // minus reference) is stored as values and as an average before the selectors below
            // read the tables. For example, 25.0 current and 21.5 reference give 3.5.
            var refData = refPrimitiveData as DeformedThermalGridArea;
            if (refData != null)
            {
                var valuesTakenFromReferenceCurrentState = refData.Values.Get(GraphDataValueType.TemperatureCelsius);  //References original IR image values.
                var valuesTakenFromCurrentState = Values.Get(GraphDataValueType.TemperatureCelsius); //References current IR image values.

                // The array is sized to the current values. Entries past the shorter of the two
                // arrays stay null, and a null on either side gives a null difference.
                var nullItems = new double?[valuesTakenFromCurrentState.Length]; //Initial array for temperature differences.
                for (int i = 0; (i < Math.Min(valuesTakenFromReferenceCurrentState.Length, valuesTakenFromCurrentState.Length)); i++) //For each value in grid, computers temperature difference between two images.
                {
                    nullItems[i] = (valuesTakenFromCurrentState[i] - valuesTakenFromReferenceCurrentState[i]);
                }

                // Replace is used when the table already holds a non-empty array for the type, and
                // Add otherwise. Average of nullable doubles ignores nulls and yields null when
                // every entry is null.
                if (Values.Get(GraphDataValueType.TemperatureChangeCelsius).Any()) //Updates data values if temperature array exists.
                {
                    Values.Replace(GraphDataValueType.TemperatureChangeCelsius, nullItems);
                    Averages.Replace(GraphDataValueType.TemperatureChangeCelsius, nullItems.Average());
                }

                else //Adds new type of data on value and average if temperature difference array does not exist.
                {
                    Values.Add(GraphDataValueType.TemperatureChangeCelsius, nullItems);
                    Averages.Add(GraphDataValueType.TemperatureChangeCelsius, nullItems.Average());
                }
            }

            var result = new List<PrimitiveGraphDataUnit>();
            // Radius of curvature is left out of every unit built here, including sector units.
            foreach (var valueType in refPrimitiveInfo.SelectedValueTypes.Except(new[] { GraphDataValueType.RadiusOfCurvature }))
            {
                // The whole-area average comes from the stored Averages table and is always
                // emitted. In contrast, minimum, maximum and median are recomputed over the whole
                // grid and depend on the selector flags.
                var averageValue = Averages.Get(valueType);
                result.Add(new PrimitiveGraphDataUnit(averageValue, valueType, refPrimitiveInfo,
                                                      GraphDataSelectorType.Average, selectorDescriptor: null));
                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Minimum))
                {
                    var minimumValue = RetrieveValue(values => values.Min(), valueType, 0, GridPoints.Length);
                    result.Add(new PrimitiveGraphDataUnit(minimumValue, valueType, refPrimitiveInfo,
                                                          GraphDataSelectorType.Minimum, selectorDescriptor: null));
                }

                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Maximum))
                {
                    var maximumValue = RetrieveValue(values => values.Max(), valueType, 0, GridPoints.Length);
                    result.Add(new PrimitiveGraphDataUnit(maximumValue, valueType, refPrimitiveInfo,
                                                          GraphDataSelectorType.Maximum, selectorDescriptor: null));
                }

                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Median))
                {
                    // The median is the element at index Length / 2 of the sorted finite values,
                    // with no averaging of the middle pair. For example, {1, 2, 3, 4} yields 3.
                    var medianValue = RetrieveValue(values => values.OrderBy(item => item).ElementAt(values.Length / 2), valueType, 0, GridPoints.Length);
                    result.Add(new PrimitiveGraphDataUnit(medianValue, valueType, refPrimitiveInfo,
                                                          GraphDataSelectorType.Median, selectorDescriptor: null));
                }

                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.StandardDeviation))
                {
                    // This is the population standard deviation around the stored average, and it
                    // is null when no average is stored. For example, {2, 4} with average 3 gives
                    // sqrt((1 + 1) / 2) = 1.
                    var standardDeviationValue = averageValue.HasValue ? RetrieveValue(values => Math.Sqrt(values.Average(value => Math.Pow(value - averageValue.Value, 2))), valueType, 0, GridPoints.Length) : default(double?);
                    result.Add(new PrimitiveGraphDataUnit(standardDeviationValue, valueType, refPrimitiveInfo,
                                                          GraphDataSelectorType.StandardDeviation, selectorDescriptor: null));
                }

                // One unit is emitted per selected grid point id, using the reference area's
                // position for that id and a label generated from the id. Its value is null when
                // the id lies beyond the values or the point is invalid.
                result.AddRange(refInfo.SelectedGridPointIds.Select(id =>
                    new PrimitiveGraphDataUnit(RetrieveValue(id, valueType), valueType, refPrimitiveInfo, refInfo.GridPoints[id],
                                               GraphDataSelectorType.Point, selectorDescriptor: id.GenerateLabelFromId())));

                var sectionGraphData = GetSectionGraphData(refInfo, valueType);
                result.AddRange(sectionGraphData);
            }

            return result;
        }

        private IList<PrimitiveGraphDataUnit> GetSectionGraphData(ReferencePolygonalArea refInfo, GraphDataValueType valueType)
        {
            // Per-sector units exist only when the reference marks its sectors as independent.
            // Otherwise an empty array is returned.
            if (!refInfo.SectorsIndependent)
            {
                return new PrimitiveGraphDataUnit[0];
            }

            var result = new List<PrimitiveGraphDataUnit>();
            var startIndex = 0;
            // Sectors are consecutive runs of grid points. SectorLengths {3, 2} covers indices 0–2
            // and then 3–4. The start index also advances for skipped sectors, so later sectors
            // stay aligned.
            for (var i = 0; i < refInfo.SectorLengths.Length; i++)
            {
                var sectionLength = refInfo.SectorLengths[i];
                if (!refInfo.IsValueTypeComputedInSector(valueType, i))
                {
                    startIndex += sectionLength;
                    continue;
                }

                var label = i.GenerateLabelFromId();
                // The sector average is computed from the values here rather than read from
                // Averages. It is computed even when the Average flag is off, because the standard
                // deviation below needs it.
                var averageValue = RetrieveValue(values => values.Average(), valueType, startIndex, sectionLength);
                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Average))
                {
                    result.Add(new PrimitiveGraphDataUnit(averageValue, valueType, refInfo, GraphDataSelectorType.AverageInSector, label));
                }

                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Minimum))
                {
                    var minimumValue = RetrieveValue(values => values.Min(), valueType, startIndex, sectionLength);
                    result.Add(new PrimitiveGraphDataUnit(minimumValue, valueType, refInfo, GraphDataSelectorType.MinimumInSector, label));
                }

                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Maximum))
                {
                    var maximumValue = RetrieveValue(values => values.Max(), valueType, startIndex, sectionLength);
                    result.Add(new PrimitiveGraphDataUnit(maximumValue, valueType, refInfo, GraphDataSelectorType.MaximumInSector, label));
                }

                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.Median))
                {
                    var medianValue = RetrieveValue(values => values.OrderBy(item => item).ElementAt(values.Length / 2), valueType, startIndex, sectionLength);
                    result.Add(new PrimitiveGraphDataUnit(medianValue, valueType, refInfo, GraphDataSelectorType.MedianInSector, label));
                }

                if (refInfo.GraphDataSelectorTypes.HasFlag(GraphDataSelectorType.StandardDeviation))
                {
                    var standardDeviationValue = averageValue.HasValue ? RetrieveValue(values => Math.Sqrt(values.Average(value => Math.Pow(value - averageValue.Value, 2))), valueType, startIndex, sectionLength) : default(double?);
                    result.Add(new PrimitiveGraphDataUnit(standardDeviationValue, valueType, refInfo, GraphDataSelectorType.StandardDeviationInSector, label));
                }

                startIndex += sectionLength;
            }

            return result;
        }

        /// <summary>
        /// Returns one point's value, or null when the id lies beyond the value array or the grid
        /// point at that id is invalid.
        /// </summary>
        private double? RetrieveValue(int gridPointId, GraphDataValueType type)
        {
            var values = Values.Get(type);
            if (gridPointId < values.Length && GridPoints[gridPointId].IsValid)
            {
                return values[gridPointId];
            }

            return default(double?);
        }

        private double? RetrieveValue(Func<double[], double> retrievalFunction, GraphDataValueType type, int startIndex, int count)
        {
            // The slice of count values starting at startIndex is reduced to non-null,
            // non-infinite entries. For example, {1, null, +∞, 3} becomes {1, 3}. Returning null
            // when nothing remains keeps Min, Max and Average from seeing an empty array.
            var doubles = Values.Get(type).Skip(startIndex).Take(count).Where(item => item.HasValue && !double.IsInfinity(item.Value)).Select(item => item.Value).ToArray();
            if (doubles.Length > 0)
            {
                return retrievalFunction(doubles);
            }

            return default(double?);
        }
        #endregion

        #region IMeasuredPoints implementation

        /// <summary>
        /// Points are taken from the queue only when separately correlated points are included.
        /// Otherwise the queue is left untouched for the next consumer.
        /// </summary>
        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            if (includeSeparatelyCorrelatedPoints)
            {
                UpdatePoints(queue);
            }
        }

        /// <summary>
        /// Every grid point is enqueued in grid order, including invalid ones, so
        /// UpdateAllMeasuredPoints can dequeue exactly GridPoints.Length entries back into the same
        /// slots.
        /// </summary>
        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            foreach (var gridPoint in GridPoints)
            {
                queue.Enqueue(gridPoint);
            }
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            UpdatePoints(queue);
        }

        private void UpdatePoints(Queue<DoublePoint> queue)
        {
            // Exactly one item is dequeued per grid point, and any remaining items are left for
            // later consumers. A queue holding too few items makes Dequeue throw
            // InvalidOperationException.
            for (var i = 0; i < GridPoints.Length; i++)
            {
                GridPoints[i] = queue.Dequeue();
            }
        }
        #endregion

        #region Vital agents

        /// <summary>
        /// Set only by OnValuesDeserialized and cleared by LoadData once Values has been corrected.
        /// </summary>
        private bool _fixLoadedStrainValues;

        private readonly bool _strainInPercents = SettingsLocator.Instance
                                                                 .GetSettings<ComputationSettings>()
                                                                 .StrainValuesParameters.StrainDataValueTypes ==
                                                  StrainDataValueTypes.Percentage;

        [DataMember(Name = "LSC")]
        private bool _legacyStrainsCorrected = true;

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Members the data contract does not carry are restored to empty defaults, so later
            // calls never meet null tables or a null grid.
            if (GridPoints == null)
                GridPoints = new DoublePoint[0];
            if (Values == null)
                Values = new TableOfValues();
            if (Vectors == null)
                Vectors = new TableOfVectors();
            if (Averages == null)
                Averages = new TableOfAverages();
            if (GroupedTriangles == null)
                GroupedTriangles = new Vector3<int>[0][];

            // Averages is serialized with this object and is corrected immediately. Values is read
            // later by LoadData, so its correction is deferred through the flag.
            if (!_legacyStrainsCorrected)
            {
                Averages.UpdateLegacyStrainValues();
                _legacyStrainsCorrected = true;
                _fixLoadedStrainValues = true;
            }
        }
        #endregion

        #region ITemperatureMapped implementation

        public void AppendTemperatureMappedPoints(Queue<DoublePoint> queue)
        {
            // Points are enqueued in grid order, matching the order in which UpdateTemperatures
            // dequeues one temperature per point.
            foreach (var gridPoint in GridPoints)
            {
                queue.Enqueue(gridPoint);
            }
        }

        public void UpdateTemperatures(Queue<double?> queue)
        {
            // One temperature is dequeued per grid point, in the order
            // AppendTemperatureMappedPoints enqueued them. A short queue makes Dequeue throw.
            var temperatures = new double?[GridPoints.Length];
            for (var i = 0; i < GridPoints.Length; i++)
            {
                temperatures[i] = queue.Dequeue();
            }

            // An existing non-empty temperature array is replaced, and otherwise one is added. The
            // stored average ignores null temperatures.
            if (Values.Get(GraphDataValueType.TemperatureCelsius).Any())
            {
                Values.Replace(GraphDataValueType.TemperatureCelsius, temperatures);
                Averages.Replace(GraphDataValueType.TemperatureCelsius, temperatures.Average());
            }
            else
            {
                Values.Add(GraphDataValueType.TemperatureCelsius, temperatures);
                Averages.Add(GraphDataValueType.TemperatureCelsius, temperatures.Average());
            }
        }
        #endregion

        #region LVTPrimitive implementation

        public void UpdateExtensions(Queue<double?> queue)
        {
        }
        #endregion
    }
}
