/*
 * Describes a graph series made by running a named filter over another series. It keeps the source
 * identifier and the filter name as data-contract members, takes its physical unit from the
 * source, and builds its display name from both.
 */
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [DataContract]
    public class FilteredGraphDataSeriesIdentifier : GraphDataSeriesIdentifier
    {
        public FilteredGraphDataSeriesIdentifier()
        {
        }

        internal FilteredGraphDataSeriesIdentifier(GraphDataSeriesIdentifier source, string filterName)
            : base(source.PhysicalUnit)
        {
            Source = source;
            FilterName = filterName;
        }

        [DataMember]
        public GraphDataSeriesIdentifier Source { get; set; }

        [DataMember]
        public string FilterName { get; set; }

        /// <summary>
        /// Formats the source, then the filter name and the localized filter word, as in "{source}
        /// ({filterName} {filter})". A null Source or FilterName formats as empty text.
        /// </summary>
        public override string OriginalName => string.Format("{0} ({1} {2})", Source, FilterName, Properties.DataTypes.filter);
    }
}
