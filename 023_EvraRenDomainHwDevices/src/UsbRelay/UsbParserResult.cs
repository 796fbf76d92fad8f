namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// One step of byte parsing: still parsing, finished with payload and command signature, or an
    /// error.
    /// </summary>
    internal class UsbParserResult
    {
        internal enum ParserState { Finished, Parsing, Error }

        private UsbParserResult(ParserState state, byte[] response, UsbRelayCommand cmd = UsbRelayCommand.None, string error = "")
        {
            State = state;
            Response = response;
            Error = error;
            Command = cmd;
        }

        internal static UsbParserResult GetFinisedResult(byte[] response, UsbRelayCommand cmd)
        {
            return new UsbParserResult(ParserState.Finished, response, cmd);
        }

        internal static UsbParserResult GetParsingResult()
        {
            // Parsing results carry a null response and an empty error.
            return new UsbParserResult(ParserState.Parsing, null);
        }

        internal static UsbParserResult GetErrorResult(string err, UsbRelayCommand cmd = UsbRelayCommand.None)
        {
            // A non-empty Error is what WaitForResponse treats as failure, so err should not be
            // empty.
            return new UsbParserResult(ParserState.Error, null, cmd, err);
        }

        internal ParserState State { get; }
        internal string Error { get; }
        internal byte[] Response { get; }

        internal UsbRelayCommand Command { get; }
    }
}
