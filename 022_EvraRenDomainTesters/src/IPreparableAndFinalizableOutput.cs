/*
 * Output set up with a buffer size and chosen channel indices, then finalized.
 */
using System.Collections.Generic;

namespace EvraRen.Domain.Testers
{
	public interface IPreparableAndFinalizableOutput
	{
		void PrepareOutput(uint bufferSize, IReadOnlyList<int> selectedChannelIndices);
		void FinalizeOutput();
	}
}
