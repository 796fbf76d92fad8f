/*
 * Event arguments carrying a single read-only text message set at construction.
 */
using System;

namespace EvraRen.Domain.Testers
{
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(string msg)
        {
            Message = msg;
        }

        public string Message { get; }
    }
}
