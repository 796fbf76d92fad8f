/*
 * Drives a batching publisher from a timer-based event source and counts what it republishes.
 * EventSource raises NewEvent from its timers, and the test wires that event into PublishEvent. It
 * counts NewEvent calls, how many of them are flagged BatchFinished, and Finished calls, all under
 * one lock. The second test checks that an exception from a subscriber comes out of PublishEvent
 * and that later publishes still reach the subscriber.
 */
namespace EvraRen.Utilities.Tests
{
    using NUnit.Framework;
    using System;
    using System.Threading;

    public class EventSource : IDisposable
    {
        /// <summary>
        /// Holds one timer per requested source, kept only so Dispose can stop them all.
        /// </summary>
        private readonly System.Collections.Generic.IReadOnlyList<Timer> _timers;

        public EventSource(int count, int milliseconds)
        {
            var timers = new Timer[count];
            for (var i = 0; i < timers.Length; i++)
            {
                // A due time of 0 makes each timer fire at once and then every milliseconds. Timer
                // callbacks run on thread-pool threads, so NewEvent can be raised concurrently.
                timers[i] = new Timer(OnNewEvent, null, 0, milliseconds);
            }

            _timers = timers;
        }

        public void Dispose()
        {
            foreach (var timer in _timers)
            {
                timer.Dispose();
            }
        }

        private void OnNewEvent(object state)
        {
            // The null-conditional operator reads the delegate once, so a subscriber leaving
            // between the check and the call cannot cause a null call.
            NewEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler NewEvent;
    }

    [TestFixture]
    public class BatchEventPublisherTests
    {
        private readonly object _thisLock = new object();

        private int _numberOfEvents;
        private int _numberOfPauses;
        private int _numberOfFinishes;

        private void Batch_NewEvent(object sender, BatchedEventArgs<EventArgs> e)
        {
            // Handlers can run on timer and background threads, so the counters are only changed
            // under the shared lock.
            lock (_thisLock)
            {
                _numberOfEvents++;
                if (e.BatchFinished)
                {
                    _numberOfPauses++;
                }
            }
        }

        private void Batch_Finished(object sender, EventArgs e)
        {
            lock (_thisLock)
            {
                _numberOfFinishes++;
            }
        }

        [Test]
        public void TestBatchEvents()
        {
            using (var eventSource = new EventSource(1, 18))
            {
                using (var batcher = new BatchEventPublisher<EventArgs>())
                {
                    eventSource.NewEvent += batcher.PublishEvent;
                    batcher.NewEvent += Batch_NewEvent;
                    batcher.Finished += Batch_Finished;
                    // The timer ticks every 18 ms, so the 2111 ms sleep covers roughly 117 ticks
                    // and the 3000 ms sleep roughly 166. The asserts below expect 80 republished
                    // events, two flagged BatchFinished and one Finished.
                    batcher.StartAsync(40);
                    Console.WriteLine("Before sleep");
                    Thread.Sleep(2111);
                    Console.WriteLine("After sleep");
                    batcher.ResumeAsync();
                    Console.WriteLine("End");
                    Thread.Sleep(3000);
                    batcher.StopAsync();
                    Thread.Sleep(100);    // wait for background thread to finish
                }
            }

            Assert.AreEqual(80, _numberOfEvents);
            Assert.AreEqual(2, _numberOfPauses);
            Assert.AreEqual(1, _numberOfFinishes);
        }

        [Test]
        public void PublishingGoesOnAfterASubscriberThrew()
        {
            using (var batcher = new BatchEventPublisher<EventArgs>())
            {
                var calls = 0;
                batcher.NewEvent += (sender, e) =>
                {
                    // Because ++calls runs first, only the first invocation throws, and the second
                    // publish must reach the handler normally.
                    if (++calls == 1)
                    {
                        throw new InvalidOperationException();
                    }
                };
                batcher.StartAsync();
                // The subscriber's exception must propagate out of PublishEvent to the caller. The
                // next call then checks that delivery still works.
                Assert.Throws<InvalidOperationException>(() => batcher.PublishEvent(this, EventArgs.Empty));
                batcher.PublishEvent(this, EventArgs.Empty);
                // Two calls prove both publishes reached the subscriber, even though the first one
                // threw.
                Assert.AreEqual(2, calls);
            }
        }
    }
}
