/*
 * Exposes a single event announcing frames that were added.
 */
namespace EvraRen.Domain.Repository
{
    using System;

    internal interface IFramesProvider
    {
        event EventHandler<FramesAddedEventArgs> FramesAdded;
    }
}
