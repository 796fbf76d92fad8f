/*
 * Holds the parameters of full-field measurement, stored as a data contract under the name
 * AreaMeasurementParameters: mesh and polygon input, strain limit, area filtering, sphere-fit
 * tolerance and the neighbour count for deformation computation. Several numeric properties check
 * their range in the setter, while the serializer reads and writes their private backing fields
 * directly. Defaults come from SetDefaults, which both the constructor and the OnDeserializing
 * hook run. OnValuesDeserialized then remaps obsolete enum values and converts a legacy percent
 * strain limit. Before writing, DiscardLegacyItems clears the two legacy members.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using DigitalImageCorrelation;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Domain.DataTypes.Properties;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// The contract name and namespace differ from the class name, so data stored under them keeps
    /// loading; changing either stops it matching previously written data.
    /// </summary>
    [DataContract(Name = "AreaMeasurementParameters",
        Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class FullFieldMeasurementParameters : MemberwiseEqualityAndClonableObject
    {
        #region Legacy

        /// <summary>
        /// Only read from older data; DiscardLegacyItems sets it to 0 before writing, and
        /// EmitDefaultValue = false then leaves it out.
        /// </summary>
        [DataMember(Name = "GridDensity", EmitDefaultValue = false)]
        [Browsable(false)]
        [XmlIgnore]
        public int LegacyGridDensity { get; private set; }

        /// <summary>
        /// Obsolete stored values are remapped after reading; it is set to null before each write.
        /// </summary>
        [DataMember(Name = "TensorType")]
        [Browsable(false)]
        [XmlIgnore]
        public TensorType? LegacyTensorType { get; private set; }

        #endregion

        #region Construction

        public FullFieldMeasurementParameters()
        {
            SetDefaults(new StreamingContext());
        }

        #endregion

        #region Properties

        [DataMember]
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement,
            LicensedFeature.FullFieldDisplacementMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "computeAllValues")]
        [LocalizedDescription(ResourceType.Settings, "computeAllValuesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool ComputeAllValues { get; set; }

        [DataMember]
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement,
            LicensedFeature.FullFieldDisplacementMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "clipTemplateToBoundaries")]
        [LocalizedDescription(ResourceType.Settings, "clipTemplateToBoundariesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool ClipTemplateToBoundaries { get; set; }

        [DataMember]
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement,
            LicensedFeature.FullFieldDisplacementMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "meshType")]
        [LocalizedDescription(ResourceType.Settings, "meshTypeDesc")]
        public MeshType MeshType { get; set; }

        [DataMember]
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement,
            LicensedFeature.FullFieldDisplacementMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "polygonInputMethod")]
        [LocalizedDescription(ResourceType.Settings, "polygonInputMethodDesc")]
        public PolygonInputMethod PolygonInputMethod { get; set; }

        /// <summary>
        /// The serializer fills this field directly, so a stored value below 4 is accepted without
        /// the setter's check.
        /// </summary>
        [DataMember(Name = "DiscreteCircleVertices")]
        private int _discreteCircleVertices;

        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement,
            LicensedFeature.FullFieldDisplacementMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "discreteCircleVertices")]
        [LocalizedDescription(ResourceType.Settings, "discreteCircleVerticesDesc")]
        public int DiscreteCircleVertices
        {
            get { return _discreteCircleVertices; }
            set
            {
                // At least 4 vertices: 3 throws, 4 is accepted; the default is 12.
                if (value < 4)
                    throw new ArgumentOutOfRangeException(Properties.Settings.discreteCircleVerticesOutOfRangeMsg);

                _discreteCircleVertices = value;
            }
        }

        [DataMember(Name = "MinimumAngleOfBorderTriangles")]
        private float _minimumAngleOfBorderTriangles;

        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement,
            LicensedFeature.FullFieldDisplacementMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "minimumAngleOfBorderTriangles")]
        [LocalizedDescription(ResourceType.Settings, "minimumAngleOfBorderTrianglesDesc")]
        public float MinimumAngleOfBorderTriangles
        {
            get { return _minimumAngleOfBorderTriangles; }
            set
            {
                // Only negative angles throw; 0 is accepted.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(Properties.Settings.minimumAngleOfBorderTriangles,
                        Properties.Settings.valueLargerThanZeroMsg);

                _minimumAngleOfBorderTriangles = value;
            }
        }

        /// <summary>
        /// Legacy limit stored as a percent; OnValuesDeserialized converts it and resets it to 0,
        /// so with EmitDefaultValue = false it is not written again.
        /// </summary>
        [DataMember(Name = "StrainCropFactorPercent", EmitDefaultValue = false)]
        private double _legacyMaximumAllowedStrainPercent;

        /// <summary>
        /// Current limit as a fraction, read and written directly, bypassing the non-negative check
        /// in MaximumAllowedStrain.
        /// </summary>
        [DataMember(Name = "StrainCropFactor")]
        private double _maximumAllowedStrain;

        /// <summary>
        /// The default 8 from SetDefaults passes this check; a negative assignment throws before
        /// the field changes.
        /// </summary>
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "maximumAllowedStrain")]
        [LocalizedDescription(ResourceType.Settings, "maximumAllowedStrainDesc")]
        public double MaximumAllowedStrain
        {
            get { return _maximumAllowedStrain; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(Properties.Settings.maximumAllowedStrain,
                        Properties.Settings.valueLargerThanZeroMsg);

                _maximumAllowedStrain = value;
            }
        }

        [DataMember]
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "filterAreas")]
        [LocalizedDescription(ResourceType.Settings, "filterAreasDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool FilterAreas { get; set; }

        /// <summary>
        /// Like the other backing fields, filled directly by the serializer, so stored negatives
        /// bypass the setter.
        /// </summary>
        [DataMember(Name = "AreaFilterSigma")]
        private double _areaFilterSigma;

        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "areaFilterSigma")]
        [LocalizedDescription(ResourceType.Settings, "areaFilterSigmaDesc")]
        [Browsable(false)]
        public double AreaFilterSigma
        {
            get { return _areaFilterSigma; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(Properties.Settings.areaFilterSigma,
                        Properties.Settings.valueLargerThanZeroMsg);

                _areaFilterSigma = value;
            }
        }

        /// <summary>
        /// Same direct path as _areaFilterSigma; the setter's non-negative rule binds only code
        /// that assigns the property.
        /// </summary>
        [DataMember(Name = "MaximalSphereFitAverageErrorToRadiusRatio")]
        private double _maximalSphereFitAverageErrorToRadiusRatio;

        [LicenseBound(new[] { LicensedFeature.FullFieldStrainMeasurement })]
        [LocalizedDisplayName(ResourceType.Settings, "maximalSphereFitAverageErrorToRadiusRatio")]
        [LocalizedDescription(ResourceType.Settings, "maximalSphereFitAverageErrorToRadiusRatioDesc")]
        [Browsable(false)]
        public double MaximalSphereFitAverageErrorToRadiusRatio
        {
            get { return _maximalSphereFitAverageErrorToRadiusRatio; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException(Properties.Settings.maximalSphereFitAverageErrorToRadiusRatio,
                        Properties.Settings.valueLargerThanZeroMsg);

                _maximalSphereFitAverageErrorToRadiusRatio = value;
            }
        }

        [DataMember]
        [Browsable(false)]
        [LicenseBound(new[] { LicensedFeature.StrainPlotTool3Point })]
        [LocalizedDisplayName(ResourceType.Settings, "tensor3DComputationMethod")]
        [LocalizedDescription(ResourceType.Settings, "tensor3DComputationMethodDesc")]
        public Tensor3DComputationMethod Tensor3DComputationMethod { get; set; }


        /// <summary>
        /// Its default comes from a fresh FullfieldDeformationComputationParams in SetDefaults.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "deformationComputationUsedNeighbors")]
        [LocalizedDescription(ResourceType.Settings, "deformationComputationUsedNeighborsDesc")]
        public uint DeformationComputationUsedNeighbors { get; set; }

        /// <summary>
        /// Builds a new object on each read, with both neighbour minimums set to
        /// DeformationComputationUsedNeighbors; edits to the returned object are not kept. It has
        /// no DataMember, so it is never stored.
        /// </summary>
        [Browsable(false)]
        public FullfieldDeformationComputationParams FullfieldDeformationComputationParams
        {
            get
            {
                return new FullfieldDeformationComputationParams
                {
                    MinUsedNeighbors = DeformationComputationUsedNeighbors,
                    MinValidNeighbors = DeformationComputationUsedNeighbors,
                };
            }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Assigns through the property setters, so each default must satisfy its range check. As
        /// an OnDeserializing hook it runs before stored members are read, so members absent from
        /// the data keep these values.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            DiscreteCircleVertices = 12;
            ComputeAllValues = true;
            MinimumAngleOfBorderTriangles = 15;
            MaximumAllowedStrain = 8;
            Tensor3DComputationMethod = Tensor3DComputationMethod.LocalSurface;
            // Copies whatever MinUsedNeighbors a new parameter object holds, so a change to that
            // default carries over here.
            DeformationComputationUsedNeighbors = new FullfieldDeformationComputationParams().MinUsedNeighbors;
            MaximalSphereFitAverageErrorToRadiusRatio = 0.05;
            MeshType = MeshType.Orthogonal;
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Only a stored tensor type is checked; null means the data had none.
            if (LegacyTensorType.HasValue)
            {
                if (LegacyTensorType.Value.IsEnumObsolete())
                    LegacyTensorType = TensorType.PolynomialTensor;
            }

            // Obsolete stored enum values fall back to VertexByVertex and LocalSurface
            // respectively.
            if (PolygonInputMethod.IsEnumObsolete())
                PolygonInputMethod = PolygonInputMethod.VertexByVertex;

            if (Tensor3DComputationMethod.IsEnumObsolete())
                Tensor3DComputationMethod = Tensor3DComputationMethod.LocalSurface;

            // Check for values from legacy configs
            if (_legacyMaximumAllowedStrainPercent > 0)
            {
                // Percent to fraction: a legacy 5 becomes 0.05. This overwrites any
                // StrainCropFactor also present and skips the setter's check.
                _maximumAllowedStrain = _legacyMaximumAllowedStrainPercent * 0.01;
                // Clearing it stops a second conversion and keeps it out of the next write.
                _legacyMaximumAllowedStrainPercent = 0;
            }
        }

        /// <summary>
        /// Runs on the live object, so after saving, LegacyGridDensity reads 0 and LegacyTensorType
        /// reads null in memory too.
        /// </summary>
        [OnSerializing]
        private void DiscardLegacyItems(StreamingContext context)
        {
            LegacyGridDensity = 0;
            LegacyTensorType = null;
        }

        #endregion
    }
}
