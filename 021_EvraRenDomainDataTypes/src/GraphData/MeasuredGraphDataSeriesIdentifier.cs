/*
 * Identifies a series by its measured quantity type, with the unit coming from the base class. Its
 * display name is the description of that type, cached in _string. The cache is filled in the
 * constructor, again after data-contract deserialization through SetValuesOnDeserialized, and on
 * Clone. Deserialization does not run the constructor, so it needs the OnDeserialized callback to
 * fill the cache.
 */
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [DataContract]
    public sealed class MeasuredGraphDataSeriesIdentifier : GraphDataSeriesIdentifier
    {
        /// <summary>
        /// Cached description of Type. It is null after the parameterless constructor until
        /// RefreshCache runs, and setting Type does not update it by itself.
        /// </summary>
        private string _string;

        #region Constructor

        public MeasuredGraphDataSeriesIdentifier()
        {
        }

        internal MeasuredGraphDataSeriesIdentifier(MeasuredQuantityType type, GraphPhysicalUnit physicalUnit)
            : base(physicalUnit)
        {
            Type = type;
            RefreshCache();
        }

        #endregion

        #region public properties

        [DataMember]
        public MeasuredQuantityType Type { get; set; }

        #endregion

        #region deserialization

        [OnDeserialized]
        // ReSharper disable once UnusedMember.Global
        public void OnValuesDeserialized(StreamingContext context)
        {
            SetValuesOnDeserialized();
        }

        internal override void SetValuesOnDeserialized()
        {
            base.SetValuesOnDeserialized();
            RefreshCache();
        }

        protected override void RefreshCache()
        {
            _string = Type.GetDescription();
        }
        #endregion

        #region Overrides of GraphDataSeriesIdentifier

        public override string OriginalName => _string;

        #endregion
    }
}
