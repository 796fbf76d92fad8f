using System.Collections.Generic;
using EvraRen.Domain.HwDevices.LaserPointer;

namespace EvraRen.Domain.HwDevices.Tests
{
    /// <summary>
    /// A laser pointer that logs what it is told: its RTS line cannot be switched here, as Mono's serial port opens
    /// no pseudo-terminal and a serial link over TCP has no RTS line.
    /// </summary>
    internal sealed class FakeLaserPointer : ILaserPointer
    {
        public readonly List<string> Log = new List<string>();

        public bool Connected { get; set; } = true;

        public bool IsTurnedOn { get; private set; }

        public bool EnsureConnected() => Connected;

        public void TurnOn()
        {
            IsTurnedOn = true;
            Log.Add("on");
        }

        public void TurnOff()
        {
            IsTurnedOn = false;
            Log.Add("off");
        }

        public void Dispose() => Log.Add("disposed");
    }
}
