/*
 * Holds the chosen message and value delimiters for a digital input stream and translates each
 * enum choice into the actual characters. The two enum properties carry localized display
 * attributes. The derived string and char properties are marked non-browsable, so property editors
 * show only the enum choices.
 */
using System;
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    public class DigitalInputFormat : MemberwiseEqualityAndClonableObject
    {
        public DigitalInputFormat()
        {
     
        }

        [LocalizedDisplayName("messageDelimiter")]
        [LocalizedDescription("messageDelimiterDesc")]
        public MessageDelimiterType MessageDelimiter { get; set; }

        /// <summary>
        /// Recomputed on every read from MessageDelimiter. CRLF and LFCR give two-character strings
        /// in opposite order, and the other choices give a single control character. An enum value
        /// without a case throws ArgumentOutOfRangeException.
        /// </summary>
        [Browsable(false)]
        public string MessageDelimiterString
        {
            get
            {
                switch (MessageDelimiter)
                {
                    case MessageDelimiterType.EOT:
                        return '\x04'.ToString();
                    case MessageDelimiterType.CR:
                        return '\r'.ToString();
                    case MessageDelimiterType.LF:
                        return '\n'.ToString();
                    case MessageDelimiterType.CRLF:
                        return '\r'.ToString() + '\n';
                    case MessageDelimiterType.LFCR:
                        return '\n'.ToString() + '\r';
                    case MessageDelimiterType.RS:
                        return '\x1E'.ToString();
                    default:
                        throw new ArgumentOutOfRangeException(nameof(MessageDelimiter));
                }
            }
        }

        [LocalizedDisplayName("valueDelimiter")]
        [LocalizedDescription("valueDelimiterDesc")]
        public ValueDelimiterType ValueDelimiter { get; set; }

        /// <summary>
        /// Single separator character placed between values. An unmapped ValueDelimiter throws in
        /// the same way as MessageDelimiterString.
        /// </summary>
        [Browsable(false)]
        public char ValueDelimiterChar
        {
            get
            {
                switch (ValueDelimiter)
                {
                    case ValueDelimiterType.Semicolon:
                        return ';';
                    case ValueDelimiterType.Comma:
                        return ',';
                    case ValueDelimiterType.Colon:
                        return ':';
                    case ValueDelimiterType.Tab:
                        return '\t';
                    case ValueDelimiterType.Space:
                        return ' ';
                    default:
                        throw new ArgumentOutOfRangeException(nameof(ValueDelimiter));
                }
            }
        }
    }
}
