/*
 * Exception type for multi-camera failures, with the standard constructor set.
 */
using System;
using System.Runtime.Serialization;


namespace EvraRen.Domain.Cameras
{
    [Serializable]
    public class MultiCameraException : Exception
    {
        public MultiCameraException()
            : base()
        {
        }

        public MultiCameraException(string message)
            : base(message)
        {
        }

        public MultiCameraException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor used by the Serializable attribute when an instance is
        /// rebuilt from serialized data.
        /// </summary>
        protected MultiCameraException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
