using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using EvraRen.Domain.Testers.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Keeps the WCF callback channels of subscribed clients and broadcasts test and message
    /// notifications to them.
    /// </summary>
    public abstract class TestingMachineBase: SingleDisposeObject
    {
        // List of subscribers
        private readonly List<ITestingMachineCallback> _subscribers = new List<ITestingMachineCallback>();

        protected TestingMachineBase()
        {
        }

        public void Subscribe()
        {
            // OperationContext.Current is only set inside a service call, so this works only when
            // called by a client through WCF.
            try
            {
                // Which client has subscribed to use our Service?
                ITestingMachineCallback subscriber = OperationContext.Current.GetCallbackChannel<ITestingMachineCallback>();

                // Add the Subscriber to the list of subscribers
                _subscribers.Add(subscriber);
            }
            catch (Exception ex)
            {                
				string resourcename = TestersStrings.ResourceManager.GetString("callbackRegistrationFailed", CultureInfo.InvariantCulture);
				throw new FaultException<TestingMachineFault>(new TestingMachineFault(TestersStrings.callbackRegistrationFailed, resourcename), ex.ToString());
            }
        }

        /// <summary>
        /// Notifies about end of test
        /// </summary>
        protected virtual void OnTestFinished()
        {
            InvokeCallback(subscriber => subscriber.OnTestFinished());
        }

        /// <summary>
        /// Notifies about start button on digital tester was pressed
        /// </summary>
        protected void OnTestButtonPressed()
        {
            InvokeCallback(subscriber => subscriber.OnTestStartButtonPressed());
        }

        /// <summary>
        /// Sends localized message to UI to be displayed in log
        /// </summary>
        /// <param name="msg"></param>
        protected void OnLocalizedUserMessage(string msg)
        {
            InvokeCallback(subscriber => subscriber.OnLocalizedUserMessage(msg));
        }

        /// <summary>
        /// A subscriber whose callback throws is dropped after the loop, because removing it during
        /// the foreach would invalidate the enumerator.
        /// </summary>
        private void InvokeCallback(Action<ITestingMachineCallback> action)
        {
            List<ITestingMachineCallback> subscribersToRemove = new List<ITestingMachineCallback>();
            foreach (var subscriber in _subscribers)
            {
                try
                {
                    action(subscriber);
                }
                catch (Exception ex)
                {
                    // A failed callback is logged and swallowed so one dead client does not block
                    // notifications to the others.
                    Console.Error.WriteLine("Callback invocation failed! " + ex);
                    subscribersToRemove.Add(subscriber);
                }
            }

            foreach (var s in subscribersToRemove)
                _subscribers.Remove(s);
        }
    }
}
