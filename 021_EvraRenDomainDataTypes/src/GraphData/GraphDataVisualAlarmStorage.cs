/*
 * Visual alarm settings are kept as a list of per-series parameters. Populate extends the list
 * with defaults for new series, GetColor uses it to pick a value's colour, and ReorderGraphData
 * uses it to move alarmed series first.
 */
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.GraphData
{
    /// <summary>
    /// This class serves as 2 fold object, first as the storage and serialization object for
    /// visual alarms for graph data, and second as the runtime object to be used while populating
    /// our measuredData sent over to the client frontend.
    /// </summary>
    [DataContract]
    public class GraphDataVisualAlarmStorage : ICloneable
    {
        #region Construction

        /// <summary>
        /// Shares SetDefaults with deserialization, so VisualAlarms is not null after either path.
        /// </summary>
        public GraphDataVisualAlarmStorage()
        {
            SetDefaults(default(StreamingContext));
        }

        #endregion

        #region Properties

        [DataMember]
        public List<VisualAlarmParameters> VisualAlarms { get; private set; }

        /// <summary>
        /// Each entry is cloned, so edits to the copy's parameters leave this instance's entries
        /// untouched. The initializer replaces the empty list the constructor made.
        /// </summary>
        public object Clone()
        {
            return new GraphDataVisualAlarmStorage
            {
                VisualAlarms = VisualAlarms.Select(item => (VisualAlarmParameters)item.Clone()).ToList()
            };
        }

        #endregion

        #region Methods

        //Called after ctor and after deserialization
        [OnDeserialized]
        private void SetDefaults(StreamingContext context)
        {
            if (VisualAlarms == null)
                VisualAlarms = new List<VisualAlarmParameters>();
        }

        /// <summary>
        /// Returns Empty for a null value, a missing entry or a disabled alarm. The order of the
        /// thresholds sets the direction: with 0.05 and 0.09, a value of 0.03 is normal, 0.07
        /// alarming and 0.09 critical. With alarming 10 above critical 5, 12 is normal, 7 alarming
        /// and 5 critical. A value equal to a threshold gets the more severe colour.
        /// </summary>
        public Color GetColor(GraphDataUnitBase graphDataUnit)
        {
            if (graphDataUnit.DataValue == null)
                return Color.Empty;

            var visualAlarm = VisualAlarms.FirstOrDefault(item => item.SeriesIdentifier == graphDataUnit.SeriesIdentifier);

            if (visualAlarm == null || !visualAlarm.AlarmEnabled)
                return Color.Empty;

            if (visualAlarm.AlarmingValueThreshold < visualAlarm.CriticalValueThreshold)
            {
                if (graphDataUnit.DataValue < visualAlarm.AlarmingValueThreshold)
                    return visualAlarm.NormalValueColor;
                if (graphDataUnit.DataValue < visualAlarm.CriticalValueThreshold)
                    return visualAlarm.AlarmingValueColor;
                return visualAlarm.CriticalValueColor;
            }
            if (graphDataUnit.DataValue > visualAlarm.AlarmingValueThreshold)
                return visualAlarm.NormalValueColor;
            if (graphDataUnit.DataValue > visualAlarm.CriticalValueThreshold)
                return visualAlarm.AlarmingValueColor;
            return visualAlarm.CriticalValueColor;
        }

        /// <summary>
        /// Adds a default entry for each series present in the data but absent from the list, and
        /// keeps existing entries as they are. Except also drops duplicate series, so a series
        /// appearing twice gets one entry.
        /// </summary>
        public void Populate(IReadOnlyList<GraphDataUnitBase> graphData)
        {
            var existingSeries = VisualAlarms.Select(item => item.SeriesIdentifier).ToArray();
            var seriesToAdd = graphData.Select(item => item.SeriesIdentifier).Except(existingSeries).ToArray();
            foreach (var series in seriesToAdd)
            {
                var visualAlarm = new VisualAlarmParameters(series);
                VisualAlarms.Add(visualAlarm);
            }
        }

        /// <summary>
        /// Replaces this list with the other storage's entries that differ from a fresh default for
        /// their series, so untouched defaults are dropped. Entries this instance held before are
        /// discarded.
        /// </summary>
        public void CullDefaultsAndMerge(GraphDataVisualAlarmStorage otherStorage)
        {
            VisualAlarms = otherStorage.VisualAlarms.Where(item => !item.Equals(new VisualAlarmParameters(item.SeriesIdentifier))).ToList();
        }

        /// <summary>
        /// Stable partition: units whose series has an enabled alarm come first and the rest
        /// follow, each group in input order. For example, A (off), B (on), C (on) becomes B, C, A.
        /// </summary>
        public GraphDataUnitBase[] ReorderGraphData(GraphDataUnitBase[] graphData)
        {
            var alarmingDataUnits = new List<GraphDataUnitBase>();
            var normalDataUnits = new List<GraphDataUnitBase>();

            foreach (var graphDataUnit in graphData)
            {
                var visualAlarm = VisualAlarms.FirstOrDefault(item => item.SeriesIdentifier == graphDataUnit.SeriesIdentifier);
                if (visualAlarm != null && visualAlarm.AlarmEnabled)
                {
                    alarmingDataUnits.Add(graphDataUnit);
                    continue;
                }
                normalDataUnits.Add(graphDataUnit);
            }
            return alarmingDataUnits.Concat(normalDataUnits).ToArray();
        }

        #endregion
    }
}
