// Stand-in for the Measurement Computing Universal Library (MccDaq): the board calls the testers and the analog output make. No board is
// installed here, so every call answers ErrorInfo.ErrorCode.BadBoard.
namespace MccDaq
{
    public enum Range
    {
        Bip10Volts,
        Bip5Volts,
        Bip2Pt5Volts,
        Bip1Volts,
        Uni10Volts,
        Uni5Volts
    }

    public enum TriggerType
    {
    }

    public class ErrorInfo
    {
        /// <summary>
        /// Only two of the library's error codes are defined here; as in the library, NoErrors is 0
        /// and BadBoard is 1.
        /// </summary>
        public enum ErrorCode
        {
            NoErrors = 0,
            BadBoard
        }

        public ErrorInfo(ErrorCode value)
        {
            Value = value;
            Message = value == ErrorCode.NoErrors ? "No error has occurred." : "Invalid board number: no board is installed.";
        }

        public ErrorCode Value { get; }

        public string Message { get; }
    }

    public class MccBoard
    {
        private static readonly ErrorInfo NoBoard = new ErrorInfo(ErrorInfo.ErrorCode.BadBoard);

        public MccBoard(int boardNum)
        {
        }

        public BoardConfig BoardConfig { get; } = new BoardConfig();

        public ErrorInfo AIn(int channel, Range range, out ushort dataValue)
        {
            dataValue = 0;
            return NoBoard;
        }

        public ErrorInfo AIn32(int channel, Range range, out uint dataValue, int options)
        {
            dataValue = 0;
            return NoBoard;
        }

        public ErrorInfo ToEngUnits(Range range, ushort dataValue, out float engUnits)
        {
            engUnits = 0;
            return NoBoard;
        }

        public ErrorInfo ToEngUnits32(Range range, uint dataValue, out double engUnits)
        {
            engUnits = 0;
            return NoBoard;
        }

        public ErrorInfo AOut(int channel, Range range, ushort dataValue)
        {
            return NoBoard;
        }

        internal static ErrorInfo NoBoardError => NoBoard;
    }

    public class BoardConfig
    {
        public ErrorInfo GetNumAdChans(out int channelCount)
        {
            channelCount = 0;
            return MccBoard.NoBoardError;
        }

        public ErrorInfo GetAdResolution(out int resolution)
        {
            resolution = 0;
            return MccBoard.NoBoardError;
        }

        public ErrorInfo GetNumDaChans(out int channelCount)
        {
            channelCount = 0;
            return MccBoard.NoBoardError;
        }

        public ErrorInfo GetDaResolution(out int resolution)
        {
            resolution = 0;
            return MccBoard.NoBoardError;
        }
    }
}
