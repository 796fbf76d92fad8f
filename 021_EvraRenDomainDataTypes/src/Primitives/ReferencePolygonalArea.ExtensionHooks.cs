using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;
using Sobriety.Geometry;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A reference primitive representing a polygonal area of interest.
    /// See base class <seealso cref="DecorableReferencePrimitive{T}"/> for more information about decorable reference primitives.
    /// </summary>
    public abstract partial class ReferencePolygonalArea
    {
        #region Extension properties and methods
        /// <summary>
        /// An extension mechanism that denotes the current default colormap range type.
        /// </summary>
        protected abstract EvraRen.Domain.DataTypes.GraphData.DataRangeType DefaultRangeType { get; }

        /// <summary>
        /// An extension mechanism that checks if a given <see cref="GraphDataValueType"/> has a valid value in a given sector.
        /// </summary>
        /// <param name="valueType">The extension type to analyze.</param>
        /// <param name="sectorIndex">The 0-based sector index.</param>
        /// <returns></returns>
        internal abstract bool IsValueTypeComputedInSector(GraphDataValueType valueType, int sectorIndex);

        #endregion

        #region Primitive-specific serialization hooks

        /// <summary>
        /// The event handler called when the primitive is serializing.
        /// </summary>
        /// <param name="context">The streaming context.</param>
        [OnSerializing]
        private void OnValuesSerializing(StreamingContext context)
        {
            // Only the common source writes grid points, and only when they are user-defined.
            // Otherwise the points are regenerated rather than stored.
            if (IsDecorator || !UserDefinedGridPoints)
            {
                return;
            }

            _gridDataList.ForEach(item => item.SerializeGridPoints());
        }

        /// <summary>
        /// The event handler called when the primitive has been deserialized.
        /// </summary>
        /// <param name="context">The streaming context.</param>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Grid data may be missing when a project is saved without any, so an empty list is
            // created before slots are appended.
            CommonSource._gridDataList = CommonSource._gridDataList ?? new List<GridData>();
            // A null index marks data saved before grid slots existed. It gets converted into a
            // single slot here.
            if (_gridDataIndex == null)
            {

                if (!IsDecorator)
                {
                    var item = new GridData
                    {
                        // Serialization helper field only!
                        GridPoints = _legacyGridPointsTmp ?? new DoublePoint[0],
                        SectorLengths = _legacySectorLengths,
                    };

                    // The legacy temporary fields are cleared after conversion so that a later
                    // save does not write them out again.
                    _gridDataList.Add(item);
                    _legacyGridPointsTmp = null;
                    _legacySectorLengths = null;
                }
                else
                {
                    CommonSource._gridDataList.Add(new GridData());
                }

                _gridDataIndex = CommonSource._gridDataList.Count - 1;
            }

            _excludedPolygons = _excludedPolygons ?? new List<PolygonComponent>();

            // SYNCHRONIZED
            if (!IsDecorator)
            {
                // Serialization helper field only!
                if (_legacyGridDensity > 0)
                {
                    // Resetting to 0 lets EmitDefaultValue = false drop the legacy field on the
                    // next save.
                    _includedPolygons.ForEach(item => item.GridDensity = _legacyGridDensity);
                    _legacyGridDensity = 0;
                }

                // Serialization helper field only!
                if (_legacyGridDensities != null)
                {
                    _includedPolygons.ForEach(
                        (item, id) => item.GridDensity = _legacyGridDensities.Count > id ? _legacyGridDensities[id] : _legacyGridDensities[0]);
                    _legacyGridDensities = null;
                }

#pragma warning disable CS0612 // Type or member is obsolete
                // Serialization helper fields only!
                if (_displayedDataType == GraphDataValueType.None && _legacySelectedDataId < SelectedValueTypes.Count)
#pragma warning restore CS0612 // Type or member is obsolete
                {
                    _displayedDataType = SelectedValueTypes.ElementAt(_legacySelectedDataId);
                    _legacySelectedDataId = 0;
                }
                _selectedGridPointIds = _selectedGridPointIds ?? new SortedSet<int>();
                _selectedRangeTypes = _selectedRangeTypes ?? new TableOfRangeTypes(DefaultRangeType);
                _globalRanges = _globalRanges ?? new TableOfRanges();
                _customRanges = _customRanges ?? new TableOfRanges();
                
                // The field's initializer does not run during DataContract deserialization, so a
                // missing member stays false and triggers the correction. Setting it to true stops
                // the correction from running a second time.
                if (!_legacyStrainsCorrected)
                {
                    _globalRanges.UpdateLegacyStrainValues();
                    _customRanges.UpdateLegacyStrainValues();
                    _legacyStrainsCorrected = true;
                }
            }

            // Decorators subscribe after deserialization because constructors do not run during
            // it.
            RegisterEventsIfNecessary();
        }

        [DataContract]
        private class GridData
        {
            /// <summary>
            /// Grid points are written only when SerializeGridPoints has copied them into this
            /// field first.
            /// </summary>
            [DataMember(Name = "GridPoints", EmitDefaultValue = false)]
            // Serialization helper field only!
            private DoublePoint[] _gridPointsTmp;

            public GridData()
            {
                GridPoints = new DoublePoint[0];
                Triangles = new Vector3<int>[0];
            }

            public DoublePoint[] GridPoints { get; set; }

            public Vector3<int>[] Triangles { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public int[] SectorLengths { get; set; }

            public bool[] VectorVisibilityFlags { get; set; }

            [DataMember(EmitDefaultValue = false)]
            public PerspectiveTransformMatrix?[] GridPointEstimates { get; set; }

            public void SerializeGridPoints()
            {
                _gridPointsTmp = GridPoints;
            }

            [OnSerialized]
            private void OnValuesSerialized(StreamingContext context)
            {
                // Clearing after the write keeps the serialized copy from pointing at stale
                // points.
                ClearSerializationFields();
            }

            [OnDeserialized]
            private void OnValuesDeserialized(StreamingContext context)
            {
                GridPoints = _gridPointsTmp ?? new DoublePoint[0];
                // Triangles are never serialized, so they start empty after loading and must be
                // rebuilt.
                Triangles = new Vector3<int>[0];
                ClearSerializationFields();
            }

            private void ClearSerializationFields()
            {
                _gridPointsTmp = null;
            }
        }

        #endregion
    }
}
