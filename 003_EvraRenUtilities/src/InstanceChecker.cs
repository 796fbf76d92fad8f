/*
 * A process-wide counter of live objects per type. Callers Add a type when an instance is created
 * and Remove it when the instance goes away. CheckAndThrowOnError later logs a warning for each
 * type whose count is not back at zero; it only logs and does not throw.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;

namespace EvraRen.Utilities
{
    public sealed class InstanceChecker
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IDictionary<Type, int> _counts = new Dictionary<Type, int>();

        private InstanceChecker() { }

        public static InstanceChecker Instance { get; } = new InstanceChecker();

        public void Add(Type key)
        {
            if (_counts.ContainsKey(key))
            {
                _counts[key]++;
            }
            else
            {
                _counts.Add(key, 1);
            }
        }


        public void Remove(Type key)
        {
            if (_counts.ContainsKey(key))
            {
                // Counts have no lower limit, so more removals than adds of a known type make its
                // count negative. Only a type that was never added throws.
                _counts[key]--;
            }
            else
            {
                throw new ArgumentException("Specified key does not exist: " + key);
            }
        }


        public override string ToString()
        {
            var logMessage = "\r\n";

            foreach (var item in _counts)
            {
                logMessage += $"Type: {item.Key}({item.Value})\r\n";
            }

            return logMessage;
        }

        public void CheckAndThrowOnError()
        {
            foreach (var item in _counts)
            {
                if (item.Value != 0)
                {
                    var message = "Not all instances removed for key: " + item.Key;
                    Log.Warn(message);
                }
            }
        }
    }
}
