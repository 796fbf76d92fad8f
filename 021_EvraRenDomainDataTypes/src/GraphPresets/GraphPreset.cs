using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.GraphPresets
{
    /// <summary>
    /// Configuration for a graph.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Presenter.Services")]
    public class GraphPreset : IPreset
    {
        /// <summary>
        /// Initializes a new instance of <see cref="GraphPreset"/>.
        /// </summary>
        public GraphPreset()
        {
            // Also the fallback ToString text shown for a new, unnamed preset.
            this.Name = "Default";
            this.SeriesDefinitions = new List<GraphSeriesDefinition>();
            this.AxisXUnit = GraphPhysicalUnit.Second;
            this.AxisYUnit = GraphPhysicalUnit.NonDimensional;
            this.AxisXCategory = GraphDataCategoryType.None;
            this.AxisYCategory = GraphDataCategoryType.None;
            this.Properties = new GraphProperties();
        }
        
        /// <inheritdoc />
        [DataMember]
        public List<GraphSeriesDefinition> SeriesDefinitions { get; private set; }
        
        /// <summary>
        /// Gets or sets the physical unit of the x-axis.
        /// </summary>
        [DataMember]
        public GraphPhysicalUnit AxisXUnit { get; set; }

        /// <summary>
        /// Gets or sets the physical unit of the y-axis.
        /// </summary>
        [DataMember]
        public GraphPhysicalUnit AxisYUnit { get; set; }

        /// <summary>
        /// Gets or sets the category of the values in the x-axis.
        /// </summary>
        [DataMember]
        public GraphDataCategoryType AxisXCategory { get; set; }

        /// <summary>
        /// Gets or sets the category of the values in the y-axis.
        /// </summary>
        [DataMember]
        public GraphDataCategoryType AxisYCategory { get; set; }

        /// <summary>
        /// Gets or sets additional properties of this graph instance configuration.
        /// </summary>
        [DataMember]
        public GraphProperties Properties { get; set; }

        /// <inheritdoc />
        public bool IsReadOnly { get; set; }

        /// <inheritdoc />
        public void AssignFrom(IPreset preset)
        {
            // Only GraphPreset to GraphPreset; other IPreset kinds are rejected with an
            // ArgumentException.
            GraphPreset that = preset as GraphPreset;
            if (that == null)
            {
                throw new ArgumentException("Only " + nameof(GraphPreset) + " can be assigned!");
            }

            // IsReadOnly is not copied, so the target keeps its own read-only state.
            Name = that.Name;
            // A new list of cloned definitions, so later edits to the source list or its items do
            // not reach this preset. Clone copies only the two identifiers; the index arrays are
            // not carried over.
            SeriesDefinitions = that.SeriesDefinitions.Select(item => item.Clone()).ToList();
            AxisXUnit = that.AxisXUnit;
            AxisYUnit = that.AxisYUnit;
            AxisXCategory = that.AxisXCategory;
            AxisYCategory = that.AxisYCategory;
            // Properties are cloned as well, so both presets own separate annotation objects.
            Properties = (GraphProperties) that.Properties.Clone();
        }

        /// <inheritdoc />
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Deserialization does not run the constructor, so missing members would otherwise stay
        /// null.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // A preset stored without series gets an empty list, so callers and Equals can
            // enumerate it without a null check.
            if (SeriesDefinitions == null)
            {
                SeriesDefinitions = new List<GraphSeriesDefinition>();
            }

            // A category stored with numeric value 0 is replaced by None, so None is the value
            // used afterwards.
            if (Convert.ToInt32(this.AxisXCategory) == 0)
            {
                AxisXCategory = GraphDataCategoryType.None;
            }

            if (Convert.ToInt32(this.AxisYCategory) == 0)
            {
                AxisYCategory = GraphDataCategoryType.None;
            }

            // Equals and GetHashCode call into Properties, so it must be non-null.
            if (Properties == null)
            {
                Properties = new GraphProperties();
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // The read-only marker is localized text in brackets after the name; otherwise a
            // trailing space is left.
            string readOnlySign = this.IsReadOnly ? "(" + Domain.DataTypes.Properties.DataTypes.isReadonly + ")" : string.Empty;
            return Name + " " + readOnlySign;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            GraphPreset that = obj as GraphPreset;
            if (that == null)
            {
                return false;
            }

            // SequenceEqual makes series order count, and each series compares by its display
            // name.
            return Name == that.Name &&
                   AxisXUnit == that.AxisXUnit &&
                   AxisYUnit == that.AxisYUnit &&
                   AxisXCategory == that.AxisXCategory &&
                   AxisYCategory == that.AxisYCategory &&
                   this.SeriesDefinitions.SequenceEqual(that.SeriesDefinitions) &&
                   this.Properties.Equals(that.Properties);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes the list by its count, which presets equal by Equals always share. A null
            // Name throws here.
            return 3 + 5 * Name.GetHashCode() + 7 * SeriesDefinitions.Count
                + 11 * AxisXUnit.GetHashCode() + 13 * AxisYUnit.GetHashCode()
                + 17 * AxisXCategory.GetHashCode() + 19 * AxisYCategory.GetHashCode()
                + 23 * this.Properties.GetHashCode();
        }
    }
}
