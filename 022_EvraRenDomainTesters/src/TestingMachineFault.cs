using System.Runtime.Serialization;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// A testing machine fault class.
    /// </summary>
    [DataContract]
    public class TestingMachineFault
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="localizedMessage">localized message.</param>
        /// <param name="originalMessage">original message.</param>
        public TestingMachineFault(string localizedMessage, string originalMessage)
        {
            // Keeps both the localized text for display and the raw text as received.
            LocalizedMessage = localizedMessage;
            OriginalMessage = originalMessage;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        [DataMember]
        public string LocalizedMessage { get; private set; }

        /// <summary>
        /// Gets an original message.
        /// </summary>
        [DataMember]
        public string OriginalMessage { get; private set; }
    }
}
