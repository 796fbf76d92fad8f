/*
 * Base for one value in a graph frame: a nullable value plus a category, with the series identity
 * left to subclasses; the unit and display name are read from SeriesIdentifier on every access.
 */
using System.ComponentModel;
using EvraRen.Domain.DataTypes.Geometry;
using DomainTools = EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.GraphData
{
    public abstract class GraphDataUnitBase
    {
        #region Constructor

        protected GraphDataUnitBase(double? dataValue, GraphDataCategoryType category)
        {
            DataValue = dataValue;
            Category = category;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The x value and DataValue are both nullable and go into the point unchanged.
        /// </summary>
        public virtual DoublePoint GetDataPoint(double? xValue)
        {
            return new DoublePoint(xValue, DataValue);
        }

        public override string ToString()
        {
            return SeriesName;
        }

        #endregion

        #region Public Properties

        public double? DataValue { get; }

        public abstract GraphDataSeriesIdentifier SeriesIdentifier { get; }

        public GraphPhysicalUnit PhysicalUnit => SeriesIdentifier.PhysicalUnit;

        public GraphDataCategoryType Category { get; }

        /// <summary>
        /// Goes through the identifier's alias-aware ToString, so the name follows the current
        /// alias settings.
        /// </summary>
        public string SeriesName => SeriesIdentifier.ToString();

        public abstract bool Enabled { get; }

        #endregion
    }
}
