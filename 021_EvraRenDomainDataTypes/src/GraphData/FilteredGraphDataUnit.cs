/*
 * Wraps an existing graph data unit around a filtered value. The category comes from the source
 * unit, and the series identifier is a filtered identifier built from the source's identifier and
 * the filter name. The enabled state is read from the source unit.
 */
namespace EvraRen.Domain.DataTypes.GraphData
{
    public class FilteredGraphDataUnit : GraphDataUnitBase
    {
        private readonly FilteredGraphDataSeriesIdentifier _identifier;
        private readonly GraphDataUnitBase _source;

        public FilteredGraphDataUnit(double? dataValue, GraphDataUnitBase source, string filterName)
            : base(dataValue, source.Category)
        {
            // Built once from the source identifier at construction time, so a later change to the
            // source unit's identifier is not reflected here.
            _identifier = new FilteredGraphDataSeriesIdentifier(source.SeriesIdentifier, filterName);
            _source = source;
        }

        public override GraphDataSeriesIdentifier SeriesIdentifier => _identifier;
        /// <summary>
        /// Read through on every access, so disabling the source unit also disables this filtered
        /// unit.
        /// </summary>
        public override bool Enabled => _source.Enabled;
        public GraphDataUnitBase Source => _source;
    }
}
