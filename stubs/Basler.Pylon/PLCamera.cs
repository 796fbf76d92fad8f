// Stand-in for Basler's pylon .NET SDK (camera devices, not served): the names of the camera parameters
// that the code uses; an enumeration parameter's name also holds the names of its values.
namespace Basler.Pylon
{
    /// <summary>
    /// Declares only some of the parameter names that pylon's PLCamera offers, each built from a
    /// string equal to its field name.
    /// </summary>
    public static class PLCamera
    {
        public static readonly FloatName AcquisitionFrameRate = new FloatName("AcquisitionFrameRate");
        public static readonly FloatName AcquisitionFrameRateAbs = new FloatName("AcquisitionFrameRateAbs");
        public static readonly FloatName ExposureTime = new FloatName("ExposureTime");
        public static readonly FloatName ExposureTimeAbs = new FloatName("ExposureTimeAbs");
        public static readonly FloatName Gain = new FloatName("Gain");
        public static readonly FloatName ResultingFrameRate = new FloatName("ResultingFrameRate");
        public static readonly FloatName ResultingFrameRateAbs = new FloatName("ResultingFrameRateAbs");
        public static readonly IntegerName AcquisitionFrameCount = new IntegerName("AcquisitionFrameCount");
        public static readonly IntegerName GainRaw = new IntegerName("GainRaw");
        public static readonly IntegerName GevSCPSPacketSize = new IntegerName("GevSCPSPacketSize");
        public static readonly IntegerName GevTimestampTickFrequency = new IntegerName("GevTimestampTickFrequency");
        public static readonly IntegerName Height = new IntegerName("Height");
        public static readonly IntegerName OffsetX = new IntegerName("OffsetX");
        public static readonly IntegerName OffsetY = new IntegerName("OffsetY");
        public static readonly IntegerName SensorHeight = new IntegerName("SensorHeight");
        public static readonly IntegerName SensorWidth = new IntegerName("SensorWidth");
        public static readonly IntegerName Width = new IntegerName("Width");
        public static readonly BooleanName AcquisitionFrameRateEnable = new BooleanName("AcquisitionFrameRateEnable");
        public static readonly BooleanName CenterX = new BooleanName("CenterX");
        public static readonly BooleanName CenterY = new BooleanName("CenterY");
        public static readonly BooleanName ChunkEnable = new BooleanName("ChunkEnable");
        public static readonly BooleanName ChunkModeActive = new BooleanName("ChunkModeActive");
        public static readonly BooleanName LineInverter = new BooleanName("LineInverter");
        public static readonly BooleanName UserOutputValue = new BooleanName("UserOutputValue");
        public static readonly ChunkSelectorEnum ChunkSelector = new ChunkSelectorEnum();
        public static readonly CounterEventSourceEnum CounterEventSource = new CounterEventSourceEnum();
        public static readonly CounterSelectorEnum CounterSelector = new CounterSelectorEnum();
        public static readonly ExposureAutoEnum ExposureAuto = new ExposureAutoEnum();
        public static readonly GainAutoEnum GainAuto = new GainAutoEnum();
        public static readonly GainSelectorEnum GainSelector = new GainSelectorEnum();
        public static readonly LineModeEnum LineMode = new LineModeEnum();
        public static readonly LineSelectorEnum LineSelector = new LineSelectorEnum();
        public static readonly LineSourceEnum LineSource = new LineSourceEnum();
        public static readonly PixelFormatEnum PixelFormat = new PixelFormatEnum();
        public static readonly TriggerActivationEnum TriggerActivation = new TriggerActivationEnum();
        public static readonly TriggerModeEnum TriggerMode = new TriggerModeEnum();
        public static readonly TriggerSelectorEnum TriggerSelector = new TriggerSelectorEnum();
        public static readonly TriggerSourceEnum TriggerSource = new TriggerSourceEnum();
        public static readonly UserOutputSelectorEnum UserOutputSelector = new UserOutputSelectorEnum();

        public sealed class ChunkSelectorEnum : EnumName
        {
            public readonly string CounterValue = "CounterValue";
            public readonly string FrameID = "FrameID";
            public readonly string Framecounter = "Framecounter";
            public readonly string Timestamp = "Timestamp";

            public ChunkSelectorEnum() : base("ChunkSelector")
            {
            }
        }

        public sealed class CounterEventSourceEnum : EnumName
        {
            public readonly string FrameStart = "FrameStart";

            public CounterEventSourceEnum() : base("CounterEventSource")
            {
            }
        }

        public sealed class CounterSelectorEnum : EnumName
        {
            public readonly string Counter1 = "Counter1";

            public CounterSelectorEnum() : base("CounterSelector")
            {
            }
        }

        public sealed class ExposureAutoEnum : EnumName
        {
            public readonly string Off = "Off";

            public ExposureAutoEnum() : base("ExposureAuto")
            {
            }
        }

        public sealed class GainAutoEnum : EnumName
        {
            public readonly string Off = "Off";

            public GainAutoEnum() : base("GainAuto")
            {
            }
        }

        public sealed class GainSelectorEnum : EnumName
        {
            public readonly string All = "All";

            public GainSelectorEnum() : base("GainSelector")
            {
            }
        }

        public sealed class LineModeEnum : EnumName
        {
            public readonly string Input = "Input";
            public readonly string Output = "Output";

            public LineModeEnum() : base("LineMode")
            {
            }
        }

        public sealed class LineSelectorEnum : EnumName
        {
            public readonly string Line1 = "Line1";
            public readonly string Line2 = "Line2";
            public readonly string Line3 = "Line3";
            public readonly string Line4 = "Line4";
            public readonly string Out1 = "Out1";

            public LineSelectorEnum() : base("LineSelector")
            {
            }
        }

        public sealed class LineSourceEnum : EnumName
        {
            public readonly string ExposureActive = "ExposureActive";

            public LineSourceEnum() : base("LineSource")
            {
            }
        }

        public sealed class PixelFormatEnum : EnumName
        {
            public readonly string Mono8 = "Mono8";

            public PixelFormatEnum() : base("PixelFormat")
            {
            }
        }

        public sealed class TriggerActivationEnum : EnumName
        {
            public readonly string FallingEdge = "FallingEdge";
            public readonly string RisingEdge = "RisingEdge";

            public TriggerActivationEnum() : base("TriggerActivation")
            {
            }
        }

        public sealed class TriggerModeEnum : EnumName
        {
            public readonly string Off = "Off";
            public readonly string On = "On";

            public TriggerModeEnum() : base("TriggerMode")
            {
            }
        }

        public sealed class TriggerSelectorEnum : EnumName
        {
            public readonly string AcquisitionStart = "AcquisitionStart";
            public readonly string FrameBurstStart = "FrameBurstStart";
            public readonly string FrameStart = "FrameStart";

            public TriggerSelectorEnum() : base("TriggerSelector")
            {
            }
        }

        public sealed class TriggerSourceEnum : EnumName
        {
            public readonly string Software = "Software";

            public TriggerSourceEnum() : base("TriggerSource")
            {
            }
        }

        public sealed class UserOutputSelectorEnum : EnumName
        {
            public readonly string UserOutput2 = "UserOutput2";

            public UserOutputSelectorEnum() : base("UserOutputSelector")
            {
            }
        }
    }

    public static class PLCameraInstance
    {
        public static readonly IntegerName MaxNumBuffer = new IntegerName("MaxNumBuffer");
    }

    public static class PLChunkData
    {
        public static readonly IntegerName ChunkCounterValue = new IntegerName("ChunkCounterValue");
        public static readonly IntegerName ChunkFramecounter = new IntegerName("ChunkFramecounter");
        public static readonly IntegerName ChunkTimestamp = new IntegerName("ChunkTimestamp");
    }
}
