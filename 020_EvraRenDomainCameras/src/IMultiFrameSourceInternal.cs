/*
 * Internal view of the multi-frame source that also exposes its physical cameras.
 */
using System;
using System.Collections.Generic;

namespace EvraRen.Domain.Cameras {
	internal interface IMultiFrameSourceInternal : IMultiFrameSource, IDisposable {
		IReadOnlyList<IPhysicalCamera> Cameras { get; }
	}
}
