/*
 * Holds a thermal probe's position, temperature and thermal extension for one image, derived from
 * a reference probe. A probe whose reference is fixed keeps its position: it takes no entries from
 * the correlation or deviation queues, and it stays out of the measured-point queues when the
 * reason is motion removal. Temperatures and extensions arrive through their own queues, one value
 * per probe. Graph data reports displacement against the reference data, temperature, temperature
 * change, and strain and stress derived from the extension.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "TP")]
    public sealed class DeformedThermalProbe : DeformedPrimitiveBase, IPoint, ITemperatureMapped
    {
        /// <summary>
        /// Saved in order to reduce execution time when 
        /// iterating over all deformed primitives.
        /// </summary>
        private readonly bool _isFixed;

        /// <summary>
        /// Initializes a new instance of a <see cref="DeformedThermalProbe"/>.
        /// </summary>
        internal DeformedThermalProbe(ReferenceThermalProbe refProbe, DeformedPrimitiveCategory primitiveCategory) : base()
        {
            _isFixed = refProbe.IsFixed;
            // A fixed probe gets the reference position even in an empty image, because no queue
            // update will ever set it. A non-fixed probe in an empty image keeps the default
            // Position until its first update.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive ||
                (primitiveCategory == DeformedPrimitiveCategory.EmptyImagePrimitive && _isFixed))
            {
                Position = refProbe.Position;
            }
        }

        [DataMember(Name = "P", EmitDefaultValue = false)]
        public DoublePoint Position { get; private set; }

        [DataMember(Name = "T", EmitDefaultValue = false)]
        public double? TemperatureCelsius { get; internal set; }

        [DataMember(Name = "E", EmitDefaultValue = false)]
        public double? ExtensionPercent { get; internal set; }

        public override PrimitiveType Type => PrimitiveType.ThermalProbe;

        public override bool IsValid => this.Position.IsValid;

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Fixed probes take no entry here, and UpdateStandardDeviations skips them in the same
            // way, so both queues step through the same probes.
            if (!this._isFixed)
            {
                this.Position = queue.Dequeue();
            }
        }

        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            if (!this._isFixed)
            {
                queue.Dequeue();
            }
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            // Appending and UpdateAllMeasuredPoints use the same condition, so a fixed probe
            // neither adds nor removes an entry during motion removal.
            if(!reasonIsMotionRemoval || !this._isFixed)
            {
                queue.Enqueue(this.Position);
            }
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            if (!reasonIsMotionRemoval || !this._isFixed)
            {
                this.Position = queue.Dequeue();
            }
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // Only refPrimitiveData is type-checked. refPrimitiveInfo is passed on to the graph
            // units as it is.
            var refProbeData = refPrimitiveData as DeformedThermalProbe ?? throw new System.NotSupportedException("Invalid reference primitive type.");

            var result = new List<PrimitiveGraphDataUnit>();
            result.AddRange(PrimitiveGraphDataGeneration.GetDisplacementGraphDataUnits(this.Position - refProbeData.Position, refPrimitiveInfo, refProbeData.Position));
            result.Add(new PrimitiveGraphDataUnit(this.TemperatureCelsius, GraphDataValueType.TemperatureCelsius, refPrimitiveInfo));
            // Lifted nullable arithmetic gives null if either temperature is missing. Example:
            // 25.0 minus 20.0 gives 5.0.
            result.Add(new PrimitiveGraphDataUnit(this.TemperatureCelsius - refProbeData.TemperatureCelsius, GraphDataValueType.TemperatureChangeCelsius, refPrimitiveInfo));
            // Converts percent to a fraction: 0.2 percent becomes 0.002 strain. Stress multiplies
            // that strain by Young's modulus, so 0.002 times 200000 MPa gives 400 MPa.
            result.Add(new PrimitiveGraphDataUnit(this.ExtensionPercent * 0.01, GraphDataValueType.TsaStrain, refPrimitiveInfo));
            result.Add(new PrimitiveGraphDataUnit(this.ExtensionPercent * 0.01 * constantProvider.YoungsModulusMPa, GraphDataValueType.TsaStress, refPrimitiveInfo));
            return result.ToArray();
        }

        public void AppendTemperatureMappedPoints(System.Collections.Generic.Queue<EvraRen.Domain.DataTypes.Geometry.DoublePoint> queue)
        {
            // Fixed probes are enqueued here too. UpdateTemperatures and UpdateExtensions then
            // expect one value per probe, in the same order.
            queue.Enqueue(this.Position);
        }

        public void UpdateTemperatures(System.Collections.Generic.Queue<double?> queue)
        {
            this.TemperatureCelsius = queue.Dequeue();
        }

        public void UpdateExtensions(System.Collections.Generic.Queue<double?> queue)
        {
            this.ExtensionPercent = queue.Dequeue();
        }
    }
}
