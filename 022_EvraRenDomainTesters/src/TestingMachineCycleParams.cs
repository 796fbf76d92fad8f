using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Class for testing machine cycle parameters.
    /// </summary>
    [DataContract]
    public class TestingMachineCycleParams : MemberwiseEqualityAndClonableObject
    {
        #region construction and initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public TestingMachineCycleParams()
        {
            // Starts disabled so a new parameter set never runs a cycle until it is switched on
            // explicitly.
            Enabled = false;

            WaveForm = WaveForm.Cosine;
            SensorType = SensorType.PositionMm;
            Frequency = 1.0;
            CycleCount = 1;
            SpeedToStart = 1.0;

            // Every nested object is created here so the property grid and callers can expand or
            // read them without null checks.
            SweepFrequency = new TestingMachineCycleSweep();
            SweepAmplitude = new TestingMachineCycleSweep();
            SweepOffset = new TestingMachineCycleSweep();
            Superposition = new TestingMachineCycleSuperposition();

            SoftLoopPars = new TestingMachineCycleSoftLoopCmds();
        }

        #endregion //construction and initialization

        #region data members

        /// <summary>
        /// Gets or sets a value indicating whether the cycle is enabled.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets wave form.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("waveForm")]
        [LocalizedDescription("waveFormDesc")]
        public WaveForm WaveForm { get; set; }

        /// <summary>
        /// Gets or sets sensor type.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("cycleSensorType")]
        [LocalizedDescription("cycleSensorTypeDesc")]
        public SensorType SensorType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether amplitude and offset are relative.
        /// </summary>
        [DataMember]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        [LocalizedDisplayName("relative")]
        [LocalizedDescription("relativeDesc")]
        public bool Relative { get; set; }

        /// <summary>
        /// Gets or sets speed to start.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("speedToStart")]
        [LocalizedDescription("speedToStartDesc")]
        public double SpeedToStart { get; set; }

        /// <summary>
        /// Gets or sets amplitude.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("cycleAmplitude")]
        [LocalizedDescription("cycleAmplitudeDesc")]
        public double Amplitude { get; set; }

        /// <summary>
        /// Gets or sets value for halt or timer behavior.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("haltAtPlusAmplitude")]
        [LocalizedDescription("haltAtPlusAmplitudeDesc")]
        public double HaltAtPlusAmplitude { get; set; }

        /// <summary>
        /// Gets or sets value for halt or timer behavior.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("haltAtMinusAmplitude")]
        [LocalizedDescription("haltAtMinusAmplitudeDesc")]
        public double HaltAtMinusAmplitude { get; set; }

        /// <summary>
        /// Gets or sets frequency.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("cycleFrequency")]
        [LocalizedDescription("cycleFrequencyDesc")]
        public double Frequency
        {
            get
            {
                return _frequency;
            }

            set
            {
                // Zero is rejected, presumably because a period is derived from the frequency;
                // negative values still pass the check.
                if (Math.Abs(value) < double.Epsilon && !_isDeserializing)
                {
                    throw new ArgumentException("Frequency must be non-zero.");
                }

                _frequency = value;
            }
        }

        /// <summary>
        /// The field is initialised as well as set in the constructor, so a deserialized instance,
        /// which skips the constructor, still starts at 1.0.
        /// </summary>
        private double _frequency = 1.0;

        /// <summary>
        /// True while DataContract deserialization fills the members, so a stored zero frequency
        /// can be loaded and then reset in the deserialized hook.
        /// </summary>
        private bool _isDeserializing;

        /// <summary>
        /// Gets or sets offset.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("cycleOffset")]
        [LocalizedDescription("cycleOffsetDesc")]
        public double Offset { get; set; }

        /// <summary>
        /// Gets or sets cycle count.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("cycleCount")]
        [LocalizedDescription("cycleCountDesc")]
        public int CycleCount
        {
            get
            {
                return _cycleCount;
            }

            // Zero passes this check; only negative counts are rejected.
            set
            {
                if (value < 0)
                {
                    throw new ArgumentException("Value must be non-negative.");
                }

                _cycleCount = value;
            }
        }

        /// <summary>
        /// Without the constructor this field is 0, which is what a deserialized instance holds if
        /// the member is absent.
        /// </summary>
        private int _cycleCount;

        /// <summary>
        /// Gets or sets sweep Frequency.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("sweepFrequency")]
        [LocalizedDescription("sweepFrequencyDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TestingMachineCycleSweep SweepFrequency { get; set; }

        /// <summary>
        /// Gets or sets sweep amplitude.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("sweepAmplitude")]
        [LocalizedDescription("sweepAmplitudeDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TestingMachineCycleSweep SweepAmplitude { get; set; }

        /// <summary>
        /// Gets or sets sweep offset.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("sweepOffset")]
        [LocalizedDescription("sweepOffsetDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TestingMachineCycleSweep SweepOffset { get; set; }

        /// <summary>
        /// Gets or sets superposition.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("superposition")]
        [LocalizedDescription("superpositionDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TestingMachineCycleSuperposition Superposition { get; set; }

        /// <summary>
        /// Gets or sets parameters for soft loop commands.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName("cycleSoftLoop")]
        [LocalizedDescription("cycleSoftLoopDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public TestingMachineCycleSoftLoopCmds SoftLoopPars { get; set; }

        #endregion //data members

        #region overrides and event callbacks

        [OnDeserializing]
        private void OnValuesDeserializing(StreamingContext context)
        {
            _isDeserializing = true;
        }

        /// <summary>
        /// DataContract deserialization does not run the constructor, so defaults that the
        /// constructor would set are restored here.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            _isDeserializing = false;
            // reset invalid value
            if (Math.Abs(Frequency) < double.Epsilon)
            {
                // This goes through the setter, which accepts 1.0; any zero that reached the field
                // directly is replaced instead of throwing later.
                Frequency = 1.0;
            }

            // some fields may be null in saved presets
            if (SweepFrequency == null)
            {
                // Older saved presets may lack these members, which leaves them null after load.
                SweepFrequency = new TestingMachineCycleSweep();
            }

            if (SweepAmplitude == null)
            {
                SweepAmplitude = new TestingMachineCycleSweep();
            }

            if (SweepOffset == null)
            {
                SweepOffset = new TestingMachineCycleSweep();
            }

            if (Superposition == null)
            {
                Superposition = new TestingMachineCycleSuperposition();
            }

            if (SoftLoopPars == null)
            {
                SoftLoopPars = new TestingMachineCycleSoftLoopCmds();
            }
        }

        #endregion //overrides and event callbacks
    }
}
