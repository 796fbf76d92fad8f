/*
 * Defines a serializable filter that replaces each frame's value, for a chosen list of graph-data
 * series, with an average, minimum, maximum, median or standard deviation over the frames inside a
 * time window before it. UpdateIndices must run first to resolve the series identifiers to sorted
 * positions in the reference graph data. GetGraphData then reads those positions from each frame
 * while walking toward the reference frame. Whether the filter is active is held by the manager
 * passed to SetManager, keyed by Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;

namespace EvraRen.Domain.Computation.Filtering
{
    // ReSharper disable once EnforceDataContractSerializationAttributes
    [DataContract]
    public class ValueFilter : IManagedPreset
    {
        /// <summary>
        /// Set through SetManager; IsActive reads and writes through it, so it must be set before
        /// IsActive is used.
        /// </summary>
        private IActivityPresetManager _manager;
        /// <summary>
        /// Positions of the resolved series in the graph data, in ascending order; filled by
        /// UpdateIndices or copied by AssignFrom.
        /// </summary>
        private int[] _seriesIndices;
        public bool IsActive { get => _manager.IsPresetNameActive(Name); internal set => _manager.SetPresetNameAsActive(Name, value); }

        /// <summary>
        /// Each identifier is cloned, so later changes to the caller's objects don't alter the
        /// filter; null entries stay null.
        /// </summary>
        public ValueFilter(string name, GraphDataSelectorType function, double filteredTimeWindowSize, GraphDataSeriesIdentifier[] seriesIdentifiers)
        {
            Name = name;
            Function = function;
            FilteredTimeWindowSize = filteredTimeWindowSize;
            SeriesIdentifiers =
                seriesIdentifiers.Select(item => (GraphDataSeriesIdentifier)item?.Clone()).ToArray();
        }

        [DataMember]
        public GraphDataSelectorType Function { get; private set; }

        [DataMember]
        public double FilteredTimeWindowSize { get; private set; }

        [DataMember]
        public GraphDataSeriesIdentifier[] SeriesIdentifiers { get; private set; }

        /// <summary>
        /// Not a data member, so it isn't serialized; the manager restores it from the file name on
        /// load.
        /// </summary>
        public string Name { get; set; }

        public void SetManager(IActivityPresetManager manager) => _manager = manager ?? throw new ArgumentNullException(nameof(manager));

        public void AssignFrom(IPreset preset)
        {
            if (preset is not ValueFilter filter)
            {
                throw new ArgumentException(@"Only ValueFilter preset can be assigned!");
            }

            Name = filter.Name;
            Function = filter.Function;
            FilteredTimeWindowSize = filter.FilteredTimeWindowSize;
            SeriesIdentifiers = filter.SeriesIdentifiers;
            // Shares the source filter's arrays rather than copying them.
            _seriesIndices = filter._seriesIndices;
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // A Function value missing from stored data deserializes as 0, which is mapped to
            // Average.
            if (Function == 0)
            {
                Function = GraphDataSelectorType.Average;
            }
        }

        public override string ToString() => Name;

        internal void UpdateIndices(ProjectStorage projectStorage)
        {
            var graphData = projectStorage.GetReferenceGraphData(ExternalDataBackstopType.ValueFilters);
            var newIndices = new List<int>();
            foreach (var item in SeriesIdentifiers)
            {
                // Identifiers not found in the reference graph data (index -1) are dropped, so the
                // result can have fewer entries than SeriesIdentifiers.
                var index = graphData.GetGraphDataIndex(true, item.ToString());
                if (index != -1)
                {
                    newIndices.Add(index);
                }
            }

            // Ensures the indices are in the same order as in the GraphData,
            // to take advantage of faster readout with HDF5
            newIndices.Sort();

            _seriesIndices = newIndices.ToArray();
        }

        internal FilteredGraphDataUnit[] GetGraphData(ProjectStorage projectStorage, int frameIndex)
        {
            // Frame index -1 means the reference frame. Values pass through unchanged, except for
            // StandardDeviation, which gives 0 for a single sample.
            if (frameIndex == -1)
            {
                return projectStorage.GetReferenceGraphData(ExternalDataBackstopType.ValueFilters)
                    .GetGraphDataUnitsByIndices(_seriesIndices)
                    .Select(item => new FilteredGraphDataUnit(Function == GraphDataSelectorType.StandardDeviation ? 0 : item.DataValue, item, Name))
                    .ToArray();
            }

            // Going backward from the current index, until Filtered time window reached
            var referenceFrameIndex = projectStorage.ReferenceFrameIndexOrNegative;
            var isGoingBackward = frameIndex > referenceFrameIndex;
            var currentTimestamp = projectStorage.FrameStorage.GetMeasuredData(frameIndex).ComputationTimestampSeconds;
            List<GraphDataUnitBase[]> measurements = new();

            // Starts at frameIndex itself and walks toward the reference frame, inclusive, in
            // whichever direction it lies.
            for (int i = frameIndex; isGoingBackward ? (i >= referenceFrameIndex) : (i <= referenceFrameIndex); i += isGoingBackward ? -1 : 1)
            {
                var winCheckTimestamp = projectStorage.FrameStorage.GetMeasuredData(i).ComputationTimestampSeconds;
                // e.g. with a window of 2 s and timestamps 10, 9, 8 and 7.5, the last differs by
                // 2.5, so only the frames at 10, 9 and 8 are collected.
                if (Math.Abs(currentTimestamp - winCheckTimestamp) > FilteredTimeWindowSize)
                {
                    // Time window exceeded, break the calculation
                    break;
                }

                var data = projectStorage
                    .GetGraphData(i, ExternalDataBackstopType.ValueFilters)
                    .GetGraphDataUnitsByIndices(_seriesIndices);
                measurements.Add(data);
            }

            // Maximum filter window reached - do the filtering
            // For each data series do the filtering
            FilteredGraphDataUnit[] result = new FilteredGraphDataUnit[_seriesIndices.Length];
            for (int j = 0; j < _seriesIndices.Length; j++)
            {
                double? filteredValue = null;

                // Series j sits at position j in every collected row, because all rows are read
                // with the same index array.
                var gdsCollection = measurements.Select(item => item[j]).ToArray();

                // If the current frame has no value for the series, the result stays null whatever
                // earlier frames hold; otherwise nulls from earlier frames are skipped.
                if (gdsCollection[0].DataValue != null)
                {
                    // There is valid data
                    var validData = gdsCollection
                        .Select(item => item.DataValue)
                        .Where(item => item != null)
                        .ToArray();

                    switch (Function)
                    {
                        case GraphDataSelectorType.Average:
                            filteredValue = validData.Average();
                            break;

                        case GraphDataSelectorType.Minimum:
                            filteredValue = validData.Min();
                            break;

                        case GraphDataSelectorType.Maximum:
                            filteredValue = validData.Max();
                            break;

                        case GraphDataSelectorType.Median:
                            // Takes the element at Length/2 of the sorted values, so an even count
                            // uses the upper middle; e.g. 1, 2, 3, 4 gives 3.
                            filteredValue =
                                validData.OrderBy(item => item).ElementAt(validData.Length / 2);
                            break;

                        case GraphDataSelectorType.StandardDeviation:
                            var avg = validData.Average();
                            if (avg != null)
                            {
                                // Population standard deviation: values 2 and 4 average 3, their
                                // squared deviations are 1 and 1, so the result is 1.
                                filteredValue =
                                    Math.Sqrt(validData.Where(value => value != null)
                                        .Average(value => Math.Pow(value.Value - avg.Value, 2)));
                            }
                            break;

                        default:
                            throw new NotSupportedException("ValueFilter - GetGraphData");
                    }
                }

                // The unit from frameIndex itself is passed as the source of the filtered unit.
                result[j] = new FilteredGraphDataUnit(filteredValue, gdsCollection[0], Name);
            }
            return result;
        }
    }
}
