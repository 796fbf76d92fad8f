using System;

namespace EvraRen.Domain.Testers
{
	/// <summary>
	/// Output sink that takes normalized values per channel; implementations are disposable and
	/// must be disposed by their owner.
	/// </summary>
	public interface IAnalogOutput : IDisposable
	{
		/// <param name="timestampUs">
		/// Der Zeitstempel kann dem Output helfen unterschiedliche Aktionen pro WaveForm durchzufuehren.
		/// </param>
		void SendValue(int channel, double normalizedValue, ulong timestampUs);
	}
}
