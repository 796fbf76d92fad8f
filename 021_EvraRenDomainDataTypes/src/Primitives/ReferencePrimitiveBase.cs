namespace EvraRen.Domain.DataTypes.Primitives
{
#nullable enable

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Geometry;
    using GraphData;
    using Settings;
    using Utilities;
    using Utilities.Contracts;
    using Utilities.DomainTools;

    /// <summary>
    /// The common base class of all reference (measurement) primitives
    /// </summary>
    [DataContract(Name = "ReferencePrimitive", IsReference = true)]
    public abstract class ReferencePrimitiveBase : IUnique
    {
        /// <summary>
        /// Map which relates primitive type to the unique id by which it is identified within primitive IDs provider
        /// </summary>
        public static readonly Dictionary<PrimitiveType, ProjectUniqueIdType> PrimitiveToUniqueIdTypeMap =
            new Dictionary<PrimitiveType, ProjectUniqueIdType>
                {
                    { PrimitiveType.PointProbe, ProjectUniqueIdType.TProbe },
                    { PrimitiveType.RigidPlaneProbe, ProjectUniqueIdType.RProbe },
                    { PrimitiveType.CalibrationProbe, ProjectUniqueIdType.CProbe },
                    { PrimitiveType.CalibrationLine, ProjectUniqueIdType.DLine },
                    { PrimitiveType.LineProbe, ProjectUniqueIdType.ALine },
                    { PrimitiveType.ChainProbe, ProjectUniqueIdType.AChProbe },
                    { PrimitiveType.PolylineProbe, ProjectUniqueIdType.APProbe },
                    { PrimitiveType.ForceGauge, ProjectUniqueIdType.LoadProbe },
                    { PrimitiveType.StrainGauge, ProjectUniqueIdType.SGauge },
                    { PrimitiveType.NeckGauge, ProjectUniqueIdType.NGauge },
                    { PrimitiveType.Surface, ProjectUniqueIdType.RefSurf },
                    { PrimitiveType.GridArea, ProjectUniqueIdType.RefArea },
                    { PrimitiveType.PivField, ProjectUniqueIdType.RefField },
                    { PrimitiveType.PointGroup, ProjectUniqueIdType.RefGroup },
                    { PrimitiveType.ThermalProbe, ProjectUniqueIdType.HProbe },
                    { PrimitiveType.CrackProbe, ProjectUniqueIdType.CrProbe },
                    { PrimitiveType.AngleProbe, ProjectUniqueIdType.VProbe },
                    { PrimitiveType.ShearProbe, ProjectUniqueIdType.ShProbe },
                    { PrimitiveType.CaliperLine, ProjectUniqueIdType.Caliper1DProbe },
                    { PrimitiveType.ScaleCaliperLine, ProjectUniqueIdType.CaliperSProbe },
                    { PrimitiveType.TorsionProbe, ProjectUniqueIdType.TorProbe },
                    { PrimitiveType.ThermalGridArea, ProjectUniqueIdType.ThermalArea },
                };

        /// <summary>
        /// Story 8349:[API]Functionality to remove primitive that contained errors from primitive catalog
        /// by adding IsHidden prop
        /// </summary>
        private bool _isHidden;

        [DataMember(Name = "DecoratedPrimitive", EmitDefaultValue = false)]
        private readonly ReferencePrimitiveBase? _decoratedPrimitive;

        /// <summary>
        /// Zero means no id was assigned yet; OnValuesDeserialized then draws a fresh one for
        /// non-decorators.
        /// </summary>
        [DataMember(Name = "Id")] private int _id;

        // Prior to version 3.2.0.0, this member was used for custom naming...
        // In later versions, renaming is stored in the new hidden settings part of the project file
        // This member is used for later restoration of the custom name if present during the migration process
        [DataMember(Name = "CustomName", EmitDefaultValue = false)]
        private string? _legacyCustomName;

        /// <summary>
        /// Flags value from older projects; after deserialization it is converted into the
        /// SelectedValueTypes set and reset to None so it is not written back.
        /// </summary>
        [DataMember(Name = "SelectedValueTypes", EmitDefaultValue = false)]
        private LegacyGraphDataValueType _legacySelectedValueTypes;

        /// <summary>
        /// Only ever set to true, when legacy flags were converted during deserialization.
        /// </summary>
        private bool _loadedFromLegacyProject;

        /// <summary>
        /// The current GraphData types selected for this primitive
        /// </summary>
        [DataMember(Name = "SelectedValueTypesV2")]
        private SortedSet<GraphDataValueType> _selectedValueTypes = new();

        /// <summary>
        /// Cached on first access; the set of supported types is taken to stay fixed for the
        /// lifetime of the instance.
        /// </summary>
        private GraphDataValueType[]? _allSupportedGraphDataValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferencePrimitiveBase"/> class.
        /// </summary>
        protected ReferencePrimitiveBase()
        {
            // Each plain constructor consumes a new id from the project provider, so creating
            // throwaway primitives advances the id sequence. The defaults lookup throws if the
            // settings hold no entry for this Type.
            this._id = UniqueIdService.Instance.ProjectIdProvider.GetId(this.UniqueIdType);
            // get default graphdata values types, these will appear in the reference panel
            SettingsLocator.Instance.GetSettings<HiddenSettings>()
                .DefaultPrimitiveGraphData[this.Type]
                .ForEach(item => this.SelectedValueTypes.Add(item));
        }

        /// <summary>
        /// Decorators take no id and no default value types of their own; they read everything
        /// shared from the decorated primitive.
        /// </summary>
        protected ReferencePrimitiveBase(ReferencePrimitiveBase primitiveToDecorate)
        {
            // Redundant with the derived DecorableReferencePrimitive check, but guards any other
            // subclass using this constructor directly.
            LegacyContract.Requires<ArgumentNullException>(primitiveToDecorate != null, nameof(primitiveToDecorate));
            this._decoratedPrimitive = primitiveToDecorate;
        }

        /// <summary>
        /// Gets a value indicating whether instance is being displayed and exported as primitive or
        /// the data info has been concealed.
        /// </summary>
        public bool IsDecorator => this._decoratedPrimitive != null;

        /// <summary>
        /// The enumerated value specifying the type of the primitive
        /// </summary>
        /// <example>
        /// TProbe, RProbe, CProbe, etc.
        /// </example>
        public abstract PrimitiveType Type { get; }

        internal abstract void Move(params DoublePoint[] locations);

        internal abstract void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints);

        /// <summary>
        /// Gets the graph data value types that are currently supported by this primitive.
        /// Only considers types supported in 2D context.
        /// See the <see cref="SupportedGraphDataValueTypes2D"/> for more information.
        /// </summary>
        protected abstract GraphDataValueType[] SupportedGraphDataValueTypes2DInternal { get; }

        /// <summary>
        /// Gets the graph data value types that are currently supported by this primitive
        /// considering the scene is 3D.
        /// The primitive should return all supported types and return an empty array
        /// if it doesn't support anything.
        /// </summary>
        public abstract GraphDataValueType[] SupportedGraphDataValueTypes3D { get; }

        /// <inheritdoc cref="IsHidden"/>
        public virtual bool IsHidden
        {
            get => this.CommonInstance._isHidden;
            internal set => this.CommonInstance._isHidden = value;
        }

        /// <summary>
        /// Follows decorator chains to the innermost non-decorator, so a decorator of a decorator
        /// still shares state with the original.
        /// </summary>
        private ReferencePrimitiveBase CommonInstance => this.IsDecorator ? this._decoratedPrimitive!.CommonInstance : this;

        /// <summary>
        /// When true, the instance is loaded from the legacy project.
        /// </summary>
        public bool LoadedFromLegacyProject
        {
            get => this.CommonInstance._loadedFromLegacyProject;
            private set => this.CommonInstance._loadedFromLegacyProject = value;
        }

        /// <summary>
        /// The name of this primitive
        /// </summary>
        public string Name
        {
            get
            {
                // Aliases are keyed by default name, so a change of Id or Type detaches the custom
                // name from the primitive.
                var aliases = SettingsLocator.Instance.GetSettings<HiddenSettings>().AliasStorage.PrimitiveAliases;

                var defaultName = this.GetDefaultName();
                return aliases.ContainsKey(defaultName) ? aliases[defaultName] : defaultName;
            }
            set
            {
                var aliases = SettingsLocator.Instance.GetSettings<HiddenSettings>().AliasStorage.PrimitiveAliases;

                var defaultName = this.GetDefaultName();
                // Empty, whitespace or the default name itself remove the alias instead of storing
                // it, so the stored map never holds no-op entries.
                if (string.IsNullOrWhiteSpace(value) || value == defaultName)
                {
                    _ = aliases.Remove(defaultName);
                }
                else
                {
                    aliases[defaultName] = value;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the width is being tracked
        /// </summary>
        public bool IsWidthTracked => this.SelectedValueTypes.Intersect(GraphDataValueTypeExtensions.AllWidthTypes).Any();

        /// <summary>
        /// Gets the graph data value types supported by this primitive in 2D context.
        /// </summary>
        public GraphDataValueType[] SupportedGraphDataValueTypes2D => this.SupportedGraphDataValueTypes2DInternal.As2D();

        /// <summary>
        /// Gets all supported graph data value types for all dimensions.
        /// </summary>
        public GraphDataValueType[] AllSupportedGraphDataValues
        {
            get
            {
                // Sorted before Distinct so duplicates shared between the 2D and 3D lists are
                // adjacent; result is ascending and unique.
                return this._allSupportedGraphDataValues ??= this.SupportedGraphDataValueTypes2D
                    .Concat(this.SupportedGraphDataValueTypes3D)
                    .OrderBy(item => item)
                    .Distinct()
                    .ToArray();
            }
        }

        /// <summary>
        /// Gets graph data types which supported by this primitive and are currently selected
        /// </summary>
        public SortedSet<GraphDataValueType> SelectedValueTypes
        {
            // Returns the shared set itself, so adding to it from a decorator changes the
            // selection of the decorated primitive too.
            get => this.CommonInstance._selectedValueTypes;
            private set => this.CommonInstance._selectedValueTypes = value;
        }

        /// <summary>
        /// Gets the unique identification number of the primitive within the project
        /// </summary>
        public int Id => this.CommonInstance._id;

        /// <summary>
        /// Gets the primitive unique id type (used for getting next available id from ID provider)
        /// </summary>
        public ProjectUniqueIdType UniqueIdType => PrimitiveToUniqueIdTypeMap[this.Type];

        /// <summary>
        /// Sets <see cref="ReferencePrimitiveBase.Name"/> property to value stored in <see cref="_legacyCustomName"/> private variable
        /// and then sets <see cref="_legacyCustomName"/> variable to null (if name was not empty)
        /// </summary>
        public void RestoreLegacyNameIfAny()
        {
            // Null or empty means no legacy name; a whitespace-only value still passes and the
            // Name setter then clears the alias.
            if (string.IsNullOrEmpty(this._legacyCustomName))
            {
                return;
            }

            // Must run after the id is final, because the alias is stored under the default name
            // built from the id.
            this.Name = this._legacyCustomName;
            this._legacyCustomName = null;
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="object"/>.
        /// </summary>
        /// <returns>A <see cref="string"/> that represents the current <see cref="object"/>.</returns>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Runs before members are read; the data contract serializer skips constructors, so
        /// without this the set would be null, and it forces a SortedSet even when older files
        /// stored a HashSet.
        /// </summary>
        [OnDeserializing]
        private void OnValuesDeserializing(StreamingContext context)
        {
            // legacy primitives contain serialized field with SelectedValueTypesV2 name
            // but it's handled as HashSet not as SortedSet
            this.SelectedValueTypes = new SortedSet<GraphDataValueType>();
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            var providerForUniqueIdFromThisPrimitive = UniqueIdService.Instance.ProjectIdProvider;
            // Decorators are skipped because their Id comes from the decorated primitive; the zero
            // check leaves ids read from the file untouched.
            if (this.UniqueIdType != 0 && this._id == 0 && !this.IsDecorator)
            {
                this._id = providerForUniqueIdFromThisPrimitive.GetId(this.UniqueIdType);
            }

            if (this._legacySelectedValueTypes != 0)
            {
                // Each legacy flag maps to its new value type; a flag missing from
                // LegacyGraphDataValueTypeUpdate throws KeyNotFoundException.
                this._legacySelectedValueTypes.EnumerateFlags(true)
                    .ForEach(item => this.SelectedValueTypes.Add(GraphDataValueTypeExtensions.LegacyGraphDataValueTypeUpdate[(LegacyGraphDataValueType)item]));
                this._legacySelectedValueTypes = LegacyGraphDataValueType.None;
                this.LoadedFromLegacyProject = true;
            }

            // Runs on every load, so selections of value types marked obsolete vanish even from
            // current projects.
            _ = this.SelectedValueTypes.RemoveWhere(item => item.IsEnumObsolete());
        }

        #region Factory

        /// <summary>
        /// Creates a new reference primitive of the specified type
        /// </summary>
        /// <param name="type"> specifies the type of the primitive to be created </param>
        /// <param name="initialLocations"> an array of zero or more <see cref="DoublePoint"/> objects containing locations of the new primitive </param>
        /// <returns> </returns>
        /// <exception cref="ArgumentException">
        /// Either StrainGauge, NeckGauge or PointGroup parameter has bad value
        /// </exception>
        /// <exception cref="InvalidOperationException">Inconsistence in the code - report to development!</exception>
        /// <seealso cref="Create(EvraRen.Domain.DataTypes.Geometry.DoublePoint, EvraRen.Domain.DataTypes.Geometry.DoublePoint,EvraRen.Domain.DataTypes.Geometry.DoublePoint,EvraRen.Domain.DataTypes.Geometry.DoublePoint,double)"/>
        /// <seealso cref="Create(EvraRen.Domain.DataTypes.Geometry.DoublePoint, EvraRen.Domain.DataTypes.Geometry.DoublePoint, double)"/>
        public static ReferencePrimitiveBase Create(PrimitiveType type, params DoublePoint[] initialLocations)
        {
            // Although anonymous functions will not execute the code if unneeded, we still prefer an eager initialization here
            var firstPoint = initialLocations.Length > 0 ? initialLocations[0] : DoublePoint.Invalid;
            // Missing locations become DoublePoint.Invalid rather than failing, e.g.
            // Create(LineProbe, p) yields a line with an invalid second point.
            var secondPoint = initialLocations.Length > 1 ? initialLocations[1] : DoublePoint.Invalid;
            var thirdPoint = initialLocations.Length > 2 ? initialLocations[2] : DoublePoint.Invalid;
            var fourthPoint = initialLocations.Length > 3 ? initialLocations[3] : DoublePoint.Invalid;

            // Decide which overloaded constructor of the primitive we should invoke
            // and do that input parameters adjustments
            switch (type)
            {
                case PrimitiveType.PointProbe:
                    return new ReferencePointProbe(firstPoint);

                case PrimitiveType.RigidPlaneProbe:
                    return new ReferenceRigidPlaneProbe(firstPoint);

                case PrimitiveType.CalibrationProbe:
                    return new ReferenceCalibrationProbe(firstPoint);

                case PrimitiveType.CalibrationLine:
                    return new ReferenceCalibrationLine(firstPoint, secondPoint);

                case PrimitiveType.LineProbe:
                    return new ReferenceLineProbe(firstPoint, secondPoint);

                case PrimitiveType.ChainProbe:
                    return new ReferenceChainProbe(firstPoint, secondPoint);

                case PrimitiveType.PolylineProbe:
                    return new ReferencePolylineProbe(firstPoint, secondPoint);

                case PrimitiveType.ForceGauge:
                    return new ReferenceForceGauge(firstPoint, secondPoint);

                case PrimitiveType.StrainGauge:
                    // The array overload cannot carry the size parameter these gauges need; call
                    // the dedicated overloads instead.
                    throw new ArgumentException("Strain gauges require some additional parameters! (use a different overload of the Create method)");

                case PrimitiveType.NeckGauge:
                    throw new ArgumentException("Neck gauges require some additional parameters! (use a different overload of the Create method)");

                case PrimitiveType.Surface:
                    return new ReferenceSurface(firstPoint);

                case PrimitiveType.GridArea:
                    return new ReferenceGridArea();

                case PrimitiveType.PivField:
                    return new ReferencePivField();

                case PrimitiveType.PointGroup:
                    // PointGroup takes the whole array, so any number of points, including zero,
                    // is passed on.
                    return new ReferencePointGroup(initialLocations);

                case PrimitiveType.ThermalProbe:
                    return new ReferenceThermalProbe(firstPoint);

                case PrimitiveType.CrackProbe:
                    return new ReferenceCrackProbe(firstPoint, secondPoint);

                case PrimitiveType.AngleProbe:
                    return new ReferenceAngleProbe(firstPoint, secondPoint, thirdPoint);

                case PrimitiveType.ShearProbe:
                    return new ReferenceShearProbe(firstPoint, secondPoint, thirdPoint, fourthPoint);

                case PrimitiveType.CaliperLine:
                    return new ImageCaliperLine(firstPoint, secondPoint);

                case PrimitiveType.ScaleCaliperLine:
                    return new ImageScaleCaliperLine(firstPoint, secondPoint);

                case PrimitiveType.TorsionProbe:
                    return new ReferenceTorsionProbe(firstPoint, secondPoint);

                case PrimitiveType.ThermalGridArea:
                    return new ReferenceThermalGridArea();

                default:
                    throw new InvalidOperationException("Unknown primitive type");
            }
        }

        public static ReferenceStrainGauge Create(DoublePoint location0, DoublePoint locationX, DoublePoint locationY, DoublePoint locationXy, double size)
        {
            return new ReferenceStrainGauge(location0, locationX, locationY, locationXy, size);
        }

        public static ReferenceNeckGauge Create(DoublePoint locationStart, DoublePoint locationEnd, double size)
        {
            return new ReferenceNeckGauge(locationStart, locationEnd, size);
        }

        public static ReferencePrimitiveBase CreatePrimitiveAsDecorator(ReferencePrimitiveBase primitiveToDecorate)
        {
            if (primitiveToDecorate == null)
            {
                throw new ArgumentNullException(nameof(primitiveToDecorate));
            }

            // Casts assume Type matches the runtime class; a mismatch throws InvalidCastException.
            return primitiveToDecorate.Type switch
            {
                PrimitiveType.PointProbe => new ReferencePointProbe((ReferencePointProbe)primitiveToDecorate),
                PrimitiveType.CalibrationProbe => new ReferenceCalibrationProbe((ReferenceCalibrationProbe)primitiveToDecorate),
                PrimitiveType.CalibrationLine => new ReferenceCalibrationLine((ReferenceCalibrationLine)primitiveToDecorate),
                PrimitiveType.LineProbe => new ReferenceLineProbe((ReferenceLineProbe)primitiveToDecorate),
                PrimitiveType.ChainProbe => new ReferenceChainProbe((ReferenceChainProbe)primitiveToDecorate),
                PrimitiveType.PolylineProbe => new ReferencePolylineProbe((ReferencePolylineProbe)primitiveToDecorate),
                PrimitiveType.ForceGauge => new ReferenceForceGauge((ReferenceForceGauge)primitiveToDecorate),
                PrimitiveType.StrainGauge => new ReferenceStrainGauge((ReferenceStrainGauge)primitiveToDecorate),
                PrimitiveType.Surface => new ReferenceSurface((ReferenceSurface)primitiveToDecorate),
                PrimitiveType.GridArea => new ReferenceGridArea((ReferenceGridArea)primitiveToDecorate),
                PrimitiveType.PointGroup => new ReferencePointGroup((ReferencePointGroup)primitiveToDecorate),
                PrimitiveType.ThermalProbe => new ReferenceThermalProbe((ReferenceThermalProbe)primitiveToDecorate),
                PrimitiveType.CaliperLine => new ImageCaliperLine((ImageCaliperLine)primitiveToDecorate),
                PrimitiveType.ScaleCaliperLine => new ImageScaleCaliperLine((ImageScaleCaliperLine)primitiveToDecorate),
                PrimitiveType.TorsionProbe => new ReferenceTorsionProbe((ReferenceTorsionProbe)primitiveToDecorate),
                PrimitiveType.ThermalGridArea => new ReferenceThermalGridArea((ReferenceThermalGridArea)primitiveToDecorate),
                _ => throw new InvalidOperationException("This primitive cannot be decorated."),
            };
        }

        /// <summary>
        /// Returns the default name of this primitive based upon the type and id number
        /// </summary>
        internal string GetDefaultName()
        {
            switch (this.Type)
            {
                case PrimitiveType.PointProbe:
                    return "T" + this.Id;

                case PrimitiveType.RigidPlaneProbe:
                    return "R" + this.Id;

                case PrimitiveType.CalibrationProbe:
                    return "C" + this.Id;

                case PrimitiveType.CalibrationLine:
                    return "D" + this.Id;

                case PrimitiveType.LineProbe:
                    return "A" + this.Id;

                case PrimitiveType.ChainProbe:
                    return "ACh" + this.Id;

                case PrimitiveType.PolylineProbe:
                    return "AP" + this.Id;

                case PrimitiveType.ForceGauge:
                    return "F" + this.Id;

                case PrimitiveType.StrainGauge:
                    return "S" + this.Id;

                case PrimitiveType.NeckGauge:
                    return "N" + this.Id;

                case PrimitiveType.Surface:
                    // Id is written as a run of underscores, e.g. Id 3 gives "S__". Id 0 gives a
                    // negative count and throws.
                    return "S" + new string('_', this.Id - 1);

                case PrimitiveType.GridArea:
                    return "Area" + new string('_', this.Id - 1);

                case PrimitiveType.PivField:
                    return "Field" + new string('_', this.Id - 1);

                case PrimitiveType.PointGroup:
                    return "G" + this.Id;

                case PrimitiveType.ThermalProbe:
                    return "H" + this.Id;

                case PrimitiveType.CrackProbe:
                    // Same prefix as CalibrationProbe; names differ only if their id counters
                    // differ.
                    return "C" + this.Id;

                case PrimitiveType.AngleProbe:
                    return "V" + this.Id;

                case PrimitiveType.ShearProbe:
                    return "Sh" + this.Id;

                case PrimitiveType.CaliperLine:
                    // Bare number with no prefix, e.g. Id 7 gives "7".
                    return this.Id.ToString();

                case PrimitiveType.ScaleCaliperLine:
                    return "SCL" + this.Id;

                case PrimitiveType.TorsionProbe:
                    return "Tr" + this.Id;

                case PrimitiveType.ThermalGridArea:
                    return "ThermalArea" + new string('_', this.Id - 1);

                default:
                    throw new InvalidOperationException("Unknown primitive type");
            }
        }
        #endregion
    }
}
