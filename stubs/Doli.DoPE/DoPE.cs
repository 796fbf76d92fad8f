// Stand-in for the Doli DoPE SDK (EDC testing-machine controller): its types and the members the testers call.
// No EDC is connected here: opening one throws DoPEException with ERR_DEV_BUS_CONNECTION, and every command of the
// parts below (unreachable without an open EDC) answers the same error.
using System;
using System.Collections.Generic;

// ReSharper disable InconsistentNaming
namespace Doli.DoPE
{
    public class DoPEException : Exception
    {
        public DoPEException(DoPE.ERR error)
            : base("DoPE error " + error)
        {
            Error = error;
        }

        public DoPE.ERR Error { get; }
    }

    public static class DoPE
    {
        public enum ERR : short
        {
            ERR_NONE = 0,
            ERR_DEV_BUS_CONNECTION = 1
        }

        public enum OpenBy
        {
            OPENBY_USB
        }

        /// <summary>
        /// The sensor channels, numbered as the testers number their sensors (position, force, extension, sensors 4 to 8).
        /// </summary>
        public enum SENSOR : short
        {
            SENSOR_POS = 0,
            SENSOR_FORCE = 1,
            SENSOR_EXT = 2,
            SENSOR_4 = 3,
            SENSOR_5 = 4,
            SENSOR_6 = 5,
            SENSOR_7 = 6,
            SENSOR_8 = 7
        }

        /// <summary>
        /// The control channels, numbered as the sensors.
        /// </summary>
        public enum CTRL : short
        {
            CTRL_POSITION = 0,
            CTRL_LOAD = 1
        }

        public enum SETUP_NUMBER : short
        {
        }

        public enum CHK_ID : short
        {
            CHK_PROGRSTART,
            CHK_USER
        }

        /// <summary>
        /// Numbered as the testers' SupervisionMode (Below, Above).
        /// </summary>
        public enum CHK_MODE : short
        {
            CHK_BELOW_ABS = 0,
            CHK_ABOVE_ABS = 1
        }

        public enum ACTION : short
        {
            ACTION_CONTINUE,
            ACTION_END_AT_LIMIT
        }

        public enum BASICTARE : short
        {
            SUBTRACT
        }

        public enum DYN_PEAKCTRL : short
        {
            DYN_PEAKRATE
        }

        public enum DESTMODE : short
        {
            DEST_OVER
        }

        /// <summary>
        /// The wave forms, sweep, superposition, soft-loop and limit modes take the numbers of the testers' enums
        /// WaveForm, SweepMode, SuperpositionMode, SoftLoopMode and PreloadLimitMode.
        /// </summary>
        public enum WAVEFORM : short
        {
        }

        public enum SWEEP_MODE : short
        {
        }

        public enum SUPERPOS_MODE : short
        {
        }

        public enum SOFTLOOP_MODE : short
        {
        }

        public enum LIMITMODE : short
        {
        }

        public enum KEY
        {
            KEY_ESC,
            KEY_ESC_2,
            KEY_ENTER,
            KEY_ENTER_2,
            KEY_UP,
            KEY_DOWN,
            KEY_RIGHT,
            KEY_LEFT,
            KEY_1,
            KEY_4,
            KEY_CLEAR,
            KEY_F2,
            KEY_f_1,
            KEY_f_2,
            KEY_f_3,
            KEY_f_4,
            KEY_FUNK,
            KEY_V,
            KEY_T,
            KEY_STOP
        }

        /// <summary>
        /// A scale factor per sensor channel.
        /// </summary>
        public class UserScale
        {
            private readonly Dictionary<SENSOR, double> _scales = new Dictionary<SENSOR, double>();

            public double this[SENSOR sensor]
            {
                get => _scales.TryGetValue(sensor, out double scale) ? scale : 1;
                set => _scales[sensor] = value;
            }
        }

        public struct Data
        {
            public double[] Sensor;
        }

        public struct OnData
        {
            public ERR DoPError;
            public Data Data;
        }

        public struct OnCommandError
        {
            public int CommandNumber;
            public int ErrorNumber;
            public short usTAN;
        }

        public struct OnCheckMsg
        {
            public CHK_ID CheckId;
        }

        public struct OnPosMsg
        {
        }

        public struct OnRuntimeError
        {
            public ERR ErrorNumber;
        }

        public struct OnShieldMsg
        {
            public ERR DoPError;
            public SENSOR SensorNo;
        }

        public struct OnKeyMsg
        {
            public long Keys;
            public long OemKeys;
        }

        public delegate int Handler<T>(ref T message, object parameter);

        /// <summary>
        /// Checks that the SDK serves the API version the caller was written for; this stand-in serves any.
        /// </summary>
        public static void CheckApi(string version)
        {
        }
    }

    /// <summary>
    /// An EDC controller. None is connected here, so construction fails.
    /// </summary>
    public sealed class Edc : IDisposable
    {
        private const DoPE.ERR NotConnected = DoPE.ERR.ERR_DEV_BUS_CONNECTION;

        public Edc(DoPE.OpenBy openBy, int deviceId)
        {
            throw new DoPEException(NotConnected);
        }

        public EdcSetup Setup { get; } = new EdcSetup();
        public EdcEvents Eh { get; } = new EdcEvents();
        public EdcDisplay Display { get; } = new EdcDisplay();
        public EdcMove Move { get; } = new EdcMove();
        public EdcTare Tare { get; } = new EdcTare();
        public EdcCheck Check { get; } = new EdcCheck();
        public EdcRmc Rmc { get; } = new EdcRmc();
        public EdcKey Key { get; } = new EdcKey();

        public bool IsConnected() => false;

        public void Dispose()
        {
        }

        public class EdcSetup
        {
            public DoPE.ERR SelSetup(DoPE.SETUP_NUMBER setup, DoPE.UserScale userScale, ref short tan1, ref short tan2) => NotConnected;
        }

        public class EdcEvents
        {
            public event DoPE.Handler<DoPE.OnData> OnDataHdlr;
            public event DoPE.Handler<DoPE.OnCommandError> OnCommandErrorHdlr;
            public event DoPE.Handler<DoPE.OnPosMsg> OnPosMsgHdlr;
            public event DoPE.Handler<DoPE.OnCheckMsg> OnCheckMsgHdlr;
            public event DoPE.Handler<DoPE.OnRuntimeError> OnRuntimeErrorHdlr;
            public event DoPE.Handler<DoPE.OnShieldMsg> OnShieldMsgHdlr;
            public event DoPE.Handler<DoPE.OnKeyMsg> OnKeyMsgHdlr;
        }

        public class EdcDisplay
        {
            public DoPE.ERR Clear() => NotConnected;
            public DoPE.ERR HeadLine(string text) => NotConnected;
            public DoPE.ERR MValue(string line1, string line2, string unit1, string unit2) => NotConnected;
        }

        public class EdcMove
        {
            public DoPE.ERR On() => NotConnected;
            public DoPE.ERR Off() => NotConnected;
            public DoPE.ERR SHalt(ref short tan) => NotConnected;
            public DoPE.ERR Pos(DoPE.CTRL control, double speed, double destination, ref short tan) => NotConnected;

            public DoPE.ERR PosExt(DoPE.CTRL control, double speed, DoPE.LIMITMODE limitMode, double limit,
                DoPE.CTRL destinationControl, double destination, DoPE.DESTMODE destinationMode, ref short tan) => NotConnected;

            public DoPE.ERR DynCycles(DoPE.WAVEFORM waveForm, bool peakCtrlOn, DoPE.DYN_PEAKCTRL peakCtrl, DoPE.CTRL control,
                bool relative, double speed, double offset, double amplitude, double haltAtPlus, double haltAtMinus,
                double frequency, int cycles, double endSpeed, double endAmplitude,
                DoPE.SWEEP_MODE frequencySweepMode, double frequencyEnd, double frequencyTime, int frequencyCount,
                DoPE.SWEEP_MODE offsetSweepMode, double offsetEnd, double offsetTime, int offsetCount,
                DoPE.SWEEP_MODE amplitudeSweepMode, double amplitudeEnd, double amplitudeTime, int amplitudeCount,
                DoPE.SUPERPOS_MODE superposMode, double superposFrequency, double superposAmplitude,
                DoPE.SOFTLOOP_MODE softLoopMode, DoPE.SENSOR softLoopSensor, double softLoopValue1, double softLoopValue2,
                double softLoopScale, ref short tan) => NotConnected;
        }

        public class EdcTare
        {
            public DoPE.ERR GetBasicTare(DoPE.SENSOR sensor, ref double tare) => NotConnected;
            public DoPE.ERR SetBasicTare(DoPE.SENSOR sensor, DoPE.BASICTARE mode, double tare) => NotConnected;
        }

        public class EdcCheck
        {
            public DoPE.ERR SetCheckX(DoPE.CHK_ID id, DoPE.SENSOR sensor, double limit, double offset, DoPE.CHK_MODE mode,
                DoPE.ACTION action, DoPE.CTRL control, double speed, double destination, double reserved1, double reserved2,
                ref short tan) => NotConnected;
        }

        public class EdcRmc
        {
            public DoPE.ERR Enable(long keys, long oemKeys) => NotConnected;
        }

        public class EdcKey
        {
            public bool KeyPressed(DoPE.KEY key, long keys, long oemKeys) => false;
        }
    }
}
