/*
 * Tests a background queuing notifier by pushing ten numbered event args one at a time and
 * checking that the handler sees each one once, with a null sender and the expected number. The
 * loop and the handler share _lastNumber and _eventNotified. The loop sets the expected number
 * before notifying, waits for the queue to drain, then resets the flag for the next round.
 */
namespace EvraRen.Utilities.Tests
{
    using NUnit.Framework;
    using System;
    using System.Threading;

    public class NotifierTestEventArgs : EventArgs
    {
        public NotifierTestEventArgs(int number)
        {
            Number = number;
        }

        public int Number { get; }
    }

    [TestFixture]
    public class BackgroundThreadNotifierTest
    {
        private int _lastNumber = -1;
        private bool _eventNotified;

        private void Notifier_BackgroundNotice(object sender, NotifierTestEventArgs e)
        {
            // Fails if a second notification arrives before the loop resets the flag, so each
            // argument must be delivered only once.
            Assert.False(_eventNotified);
            Assert.AreEqual(null, sender);
            Assert.AreEqual(_lastNumber, e.Number);
            _eventNotified = true;
        }

        [Test]
        [Ignore("For some reason, the test does not finish in VS2012 nunit plugin. And for some reason, the test does not finish in VS2013 nunit plugin. I think this reasons are same.")]
        public void TestEventLoop()
        {
            using (var notifier = new BackgroundThreadQueuingNotifier<NotifierTestEventArgs>("0"))
            {
                notifier.BackgroundNotice += Notifier_BackgroundNotice;

                Assert.True(notifier.Count == 0);

                for (var i = 0; i < 10; i++)
                {
                    _lastNumber = i;
                    Assert.True(notifier.NotifyNonBlocking(new NotifierTestEventArgs(i)));
                    // Polls every 10 ms until the queue count drops to zero. There is no timeout,
                    // so a notifier that never drains keeps the test running.
                    while (notifier.Count > 0)
                    {
                        Thread.Sleep(10);
                    }

                    _eventNotified = false;
                }
            }
        }
    }
}
