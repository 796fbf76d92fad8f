/*
 * Identifies a graph series produced by an expression. It keeps a display name built from the
 * expression name, the unit description and a short expression label, and rebuilds that name when
 * constructed and after data-contract deserialization.
 */
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [DataContract]
    public sealed class ExpressionGraphDataSeriesIdentifier : GraphDataSeriesIdentifier
    {
        /// <summary>
        /// Cached display text returned by OriginalName. Assigning ExpressionName later does not
        /// update it until RefreshCache runs.
        /// </summary>
        private string _string;

        #region Construction

        public ExpressionGraphDataSeriesIdentifier() { }

        internal ExpressionGraphDataSeriesIdentifier(string expressionName, GraphPhysicalUnit physicalUnit)
            : base(physicalUnit)
        {
            ExpressionName = expressionName;
            RefreshCache();
        }
        #endregion

        #region Properties

        [DataMember]
        public string ExpressionName { get; set; }

        public override string OriginalName => _string;
        #endregion

        #region Methods

        [OnDeserialized]
        public void OnValuesDeserialized(StreamingContext context)
        {
            SetValuesOnDeserialized();
        }

        /// <summary>
        /// Base handling runs first, then the cache is rebuilt from the deserialized ExpressionName
        /// and PhysicalUnit.
        /// </summary>
        internal override void SetValuesOnDeserialized()
        {
            base.SetValuesOnDeserialized();
            RefreshCache();
        }

        protected override void RefreshCache()
        {
            _string = ExpressionName + " " + PhysicalUnit.GetDescription() + " (" + Properties.DataTypes.expressionShort + ")";
        }
        #endregion
    }
}
