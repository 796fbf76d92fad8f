using System;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Marks an object of which a program holds one, handed on through a <see cref="SingleObjectContainer{T}"/>.
    /// </summary>
    public interface ISingleObject
    {
    }

    /// <summary>
    /// Holds one object that is registered after the container has been handed on, so its users can
    /// be built before it exists and get it later.
    /// </summary>
    public sealed class SingleObjectContainer<T> where T : class, ISingleObject
    {
        private T _object;

        public void Register(T singleObject)
        {
            _object = singleObject ?? throw new ArgumentNullException(nameof(singleObject));
        }

        public T Get()
        {
            return _object ?? throw new InvalidOperationException(typeof(T).Name + " has not been registered yet.");
        }
    }
}
