using System;

namespace EvraRen.Utilities
{
    /// <summary>
    /// A timer that drives a <see cref="HeartBeatProvider"/>.
    /// </summary>
    public interface IHeartBeatTimer : IDisposable
    {
        /// <summary>
        /// The shortest interval the timer can keep, in milliseconds.
        /// </summary>
        int AccuracyMs { get; }

        int IntervalMs { get; set; }

        void Start();

        void Stop();

        event EventHandler Tick;
    }

    /// <summary>
    /// Heart beat of the domain: raised on every beat.
    /// </summary>
    public interface IDomainHeartBeatProvider
    {
        event EventHandler<HeartBeatEventArgs> DomainHeartBeat;
    }

    /// <summary>
    /// Heart beat of the application: the domain beat and the (every Nth) UI beat.
    /// </summary>
    public interface IHeartBeatProvider : IDomainHeartBeatProvider, IDisposable
    {
        event EventHandler<HeartBeatEventArgs> UiHeartBeat;

        void SetBeatTimerInterval(int intervalMs);

        void UseEveryNthBeat(int n);
    }
}
