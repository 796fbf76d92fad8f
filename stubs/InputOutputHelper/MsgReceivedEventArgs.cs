// Stand-in for InputOutputHelper (the maker's serial/TCP library): the event data of a received message or byte.
using System;

namespace InputOutputHelper
{
    public class MsgReceivedEventArgs<T> : EventArgs
    {
        public MsgReceivedEventArgs(T message)
        {
            Message = message;
        }

        public T Message { get; }
    }
}
