using System.Reflection;
using System.Threading;
using InputOutputHelper;
using log4net;

namespace EvraRen.Domain.HwDevices.LaserPointer
{
    /// <summary>
    /// Represents smart laser pointer controllable via RS232/RS485 interface in form of serial port'RTS line.
    /// </summary>
    public class LaserPointer : ILaserPointer
    {
        #region Constants

        /// <summary>
        /// Pause after every RTS change, so a switch never returns before the pointer has had this
        /// long to react; each TurnOn or TurnOff blocks the calling thread for at least 100 ms.
        /// </summary>
        private const int SwitchStateDelayMs = 100;

        #endregion

        #region Static fields

        private static readonly ILog Log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        #endregion

        #region Instance fields

        private readonly ComPortWrapper _comPortWrapper;

        #endregion

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        /// <param name="comPortWrapper">
        /// Instance of the class ComPortWrapper.
        /// </param>
        public LaserPointer(ComPortWrapper comPortWrapper)
        {
            _comPortWrapper = comPortWrapper
                              ?? throw new System.ArgumentNullException(nameof(comPortWrapper));
        }

        #region Instance methods + ILaserPointer members

        public bool EnsureConnected()
        {
            if (!_comPortWrapper.IsOpen)
            {
                try
                {
                    // A failed reopen is only logged, so the method never throws here; the caller
                    // learns the outcome from the returned open state.
                    _comPortWrapper.Reopen();
                }
                catch (System.Exception e)
                {
                    Log.Warn("Failed to reopen laser pointer COM port. " + e.Message);
                }
            }

            // Re-read after the reopen attempt, so true means the port is open now, whether it
            // already was or was just reopened.
            return _comPortWrapper.IsOpen;
        }

        /// <summary>
        /// Gets a value indicating whether the smart laser pointer sould get turned on.
        /// </summary>
        public bool IsTurnedOn => _comPortWrapper.RtsEnabled;
        
        /// <summary>
        /// Turns the smart laser pointer on.
        /// </summary>
        public void TurnOn() => SetState(true);

        /// <summary>
        /// Turns the smart laser pointer off.
        /// </summary>
        public void TurnOff() => SetState(false);

        /// <summary>
        /// Disposes the LaserPointer instance and internal resources.
        /// </summary>
        public void Dispose()
        {
            // The wrapper is passed in by the caller but is disposed here, so the pointer takes
            // ownership of the port.
            _comPortWrapper.Dispose();
        }

        private void SetState(bool active)
        {
            // Switching needs an open port and throws otherwise; callers are expected to call
            // EnsureConnected first.
            if (!_comPortWrapper.IsOpen)
            {
                throw new System.InvalidOperationException("Laser pointer is not connected.");
            }

            if (active)
            {
                _comPortWrapper.ActivateRts();
            }
            else
            {
                _comPortWrapper.DeactivateRts();
            }

            Thread.Sleep(SwitchStateDelayMs);
        }

        #endregion
    }
}
