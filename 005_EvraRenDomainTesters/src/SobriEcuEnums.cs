/*
 * Declares button identifiers and button states, plus text command templates for the SobriECU.
 */
namespace EvraRen.Domain.Testers
{
    #region SobriEcuButton

    internal enum SobriEcuButton
    {
        /// <summary>
        /// None is the first member and therefore the enum's default value, zero.
        /// </summary>
        None,
        Start,
        Emergency,
        Up,
        UpFast,
        Down,
        DownFast
    }

    internal enum SobriEcuButtonState
    {
        None,
        Pressed,
        Released,
        IsDown,
        IsUp
    }

    #endregion

    #region SobriEcuCommands

    /// <summary>
    /// Each template is a composite format string whose space-separated placeholders are filled in
    /// order. Formatting one with string.Format and fewer arguments than its highest placeholder
    /// index requires throws a FormatException.
    /// </summary>
    internal static class SobriEcuCommands
    {
        internal const string EnableMotorMessageFormat = "me {0} {1} {2}";
        internal const string StopAllMotorsFormat = "msa {0}";
        internal const string SetReportingPeriod = "rsp {0} {1}";
        internal const string SetReportingInfo = "rs {0} {1} {2} {3}";
        internal const string LimitOverride = "lso {0} {1}";
        internal const string Move = "mm {0} {1} {2} {3} {4}";
        /// <summary>
        /// Takes thirteen arguments, {0} through {12}.
        /// </summary>
        internal const string SetLimit = "lsp {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12}";
        internal const string GetSensorOffset = "igo {0} {1}";
        internal const string SetSensorOffset = "iso {0} {1} {2}";
        /// <summary>
        /// Takes fifteen arguments, {0} through {14}.
        /// </summary>
        internal const string SetCycle = "cs {0} {1} {2} {3} {4} {5} {6} {7} {8} {9} {10} {11} {12} {13} {14}";
        internal const string TerminateCycle = "ct {0} {1}";
        internal const string RunCycle = "cr {0} {1} {2}";
        internal const string SetLockRmc = "bsl {0} {1}";
        internal const string GetRmcButtonStatus = "bgs {0} {1}";
        /// <summary>
        /// Takes eight arguments, {0} through {7}.
        /// </summary>
        internal const string SetSoftLoop = "cssl {0} {1} {2} {3} {4} {5} {6} {7}";
        internal const string SetSensorValue = "ssv {0} {1} {2}";
    }

    #endregion
}
