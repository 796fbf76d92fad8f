/*
 * Wraps a SpectrumAnalyzerSettings instance and exposes its method, window type, data step and
 * window size as data-contract members, casting between this library's enums and the spectrum
 * library's. BaseSettings itself is not serialized; the four wrapper properties carry its state
 * instead. This is why SetDefaults creates BaseSettings before deserialization as well as in the
 * constructor. After loading, obsolete enum values are replaced. The class also owns the
 * octave-analysis parameters and a non-positive lowest decibel value. Dispose forwards to
 * BaseSettings.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using EvraRen.Utilities;
using SpectrumAnalysis;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class VibrographyParameters : MemberwiseEqualityAndClonableObject, IDisposable
    {
        [DataMember(Name = "LowestDecibelValue")]
        private double _lowestDecibelValue;

        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            // This line must run first, because the Method, WindowType, DataStep and WindowSize
            // setters dereference BaseSettings while the serializer assigns them.
            BaseSettings = new SpectrumAnalyzerSettings();
            OctaveAnalysisParameters = new OctaveAnalysisParameters();
            LowestDecibelValue = -50.0;
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Values that are flagged obsolete are replaced with the single-spectrum method and
            // the rectangular window, so data saved with a retired option still loads.
            if (Method.IsEnumObsolete())
            {
                Method = VibrographyComputationMethod.SingleSpectrum;
            }
            if (WindowType.IsEnumObsolete())
            {
                WindowType = VibrographyWindowFunctionType.RectangularWindow;
            }
        }

        [Browsable(false)]
        [XmlIgnore]
        public SpectrumAnalyzerSettings BaseSettings { get; private set; }

        public VibrographyParameters()
        {
            SetDefaults(new StreamingContext());
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "vibrographyParametersMethod")]
        [LocalizedDescription(ResourceType.Settings, "vibrographyParametersMethodDesc")]
        public VibrographyComputationMethod Method
        {
            // The casts convert by numeric value in both directions, so the two enum types must
            // keep matching underlying values.
            get { return (VibrographyComputationMethod)BaseSettings.Method; }
            set { BaseSettings.Method = (ComputationMethod)value; }
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "vibrographyParametersWindowType")]
        [LocalizedDescription(ResourceType.Settings, "vibrographyParametersWindowTypeDesc")]
        public VibrographyWindowFunctionType WindowType
        {
            get { return (VibrographyWindowFunctionType)BaseSettings.WindowType; }
            set { BaseSettings.WindowType = (WindowFunctionType)value; }
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "vibrographyParametersDataStep")]
        [LocalizedDescription(ResourceType.Settings, "vibrographyParametersDataStepDesc")]
        public int DataStep
        {
            get { return BaseSettings.DataStep; }
            set { BaseSettings.DataStep = value; }
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "vibrographyParametersWindowSize")]
        [LocalizedDescription(ResourceType.Settings, "vibrographyParametersWindowSizeDesc")]
        public int WindowSize
        {
            get { return BaseSettings.WindowSize; }
            set { BaseSettings.WindowSize = value; }
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "octaveAnalysisParameters")]
        [LocalizedDescription(ResourceType.Settings, "octaveAnalysisParametersDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public OctaveAnalysisParameters OctaveAnalysisParameters { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "lowestDecibelValue")]
        [LocalizedDescription(ResourceType.Settings, "lowestDecibelValueDesc")]
        public double LowestDecibelValue
        {
            get { return _lowestDecibelValue; }
            set {
                // Zero is accepted and any positive value throws. The default is -50.
                if (value > 0.0) {
                    throw new ArgumentOutOfRangeException(Properties.Settings.lowestDecibelValue, Properties.Settings.valueLowerThanZeroMsg);
                }
                _lowestDecibelValue = value;
            }
        }

        public void Dispose()
        {
            // Releases the wrapped analyzer settings, which every wrapper property reads and
            // writes through.
            BaseSettings.Dispose();
        }
    }
}
