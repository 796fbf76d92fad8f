using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.GraphPresets
{
    /// <summary>
    /// Defines a series on a graph.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Presenter.Services")]
    public class GraphSeriesDefinition
    {
        /// <summary>
        /// Initializes a new instance of <see cref="GraphSeriesDefinition"/>.
        /// </summary>
        /// <param name="xValueId">
        /// The x value ID.
        /// They will be cloned and can be safely editted after the instance has been made.
        /// </param>
        /// <param name="yValueId">The y value ID.</param>
        public GraphSeriesDefinition(GraphDataSeriesIdentifier xValueId, GraphDataSeriesIdentifier yValueId)
        {
            // Both identifiers are cloned, so later edits to the arguments do not change this
            // series. A null argument throws.
            this.XValueIdentifier = (GraphDataSeriesIdentifier) xValueId.Clone();
            this.YValueIdentifier = (GraphDataSeriesIdentifier) yValueId.Clone();
        }
        
        /// <summary>
        /// Gets or sets the value identifier on the x-axis.
        /// </summary>
        [DataMember(Name = "XValueId")]
        public GraphDataSeriesIdentifier XValueIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the value identifier on the y-axis.
        /// </summary>
        [DataMember(Name = "YValueId")]
        public GraphDataSeriesIdentifier YValueIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the index where the first data point of this series begins.
        /// </summary>
        public int[] XValueIndices { get; set; }

        /// <summary>
        /// Gets or sets the index where the first data point of this series begins.
        /// </summary>
        public int[] YValueIndices { get; set; }

        /// <summary>
        /// Built from the two identifiers' text as "y versus x"; a null identifier adds an empty
        /// part instead of throwing.
        /// </summary>
        private string Name
        {
            get { return YValueIdentifier?.ToString() + " " + Domain.DataTypes.Properties.DataTypes.versus + " " + XValueIdentifier?.ToString(); }
        }

        /// <summary>
        /// Returns a copy of an instance.
        /// </summary>
        public GraphSeriesDefinition Clone()
        {
            // Only the identifiers are copied; XValueIndices and YValueIndices are left null in
            // the copy.
            return new GraphSeriesDefinition(this.XValueIdentifier, this.YValueIdentifier);
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return Name;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            GraphSeriesDefinition that = obj as GraphSeriesDefinition;
            if (that == null)
            {
                return false;
            }

            // Equality is by display text only, so two series whose identifiers give the same text
            // count as equal.
            return Name == that.Name;
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hash uses the same Name that Equals compares, keeping both consistent.
            return 3 + 5 * Name.GetHashCode();
        }
    }
}
