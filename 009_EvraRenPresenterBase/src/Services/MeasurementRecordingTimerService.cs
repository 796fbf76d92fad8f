/*
 * Starts an automatic measurement recording timer together with a once-per-second countdown timer.
 * Each countdown tick, while no recording is running, reports the time left until the next
 * recording as a silent info message. Dispose stops and disposes both timers, detaching the tick
 * handler first.
 */
using System;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;

namespace EvraRen.Presenter.Base.Services
{
	/// <summary>
	/// Service container handling device-driven measurement automatic recording.
	/// Reports the time left until the next recording each second.
	/// </summary>
	internal sealed class MeasurementRecordingTimerService : IDisposable
	{
		private const string ReportInfoFormat = "{0}m {1}s";

		private readonly Utilities.PeriodicThreadTimer _countdownTimer;
		private readonly IMessageReporter _messageReporter;

		private readonly MeasurementRecordingTimer _recordingTimer;

		public MeasurementRecordingTimerService(IMessageReporter messageReporter, DomainTestManager testManager, bool testingMachineAutoStart)
		{
			_messageReporter = messageReporter ?? throw new ArgumentNullException(nameof(messageReporter));

			_recordingTimer = new MeasurementRecordingTimer(testManager, testingMachineAutoStart);
			_recordingTimer.Start();

			// Requested frequency of 1, matching the once-per-second report.
			_countdownTimer = Utilities.TimerFactory.CreateTimerWithRequestedFrequency(1);
			_countdownTimer.NextTick += CountdownTimer_NextTick;
			_countdownTimer.Start();
		}

		public void Dispose()
		{
			// The recording timer is stopped before the countdown is detached, so no new recording
			// starts while the countdown is being torn down.
			_recordingTimer.Stop();
			_recordingTimer.Dispose();

			_countdownTimer.NextTick -= CountdownTimer_NextTick;
			_countdownTimer.Stop();
			_countdownTimer.Dispose();
		}

		private void CountdownTimer_NextTick(object sender, EventArgs e)
		{
			// No countdown is shown while a recording is in progress.
			if (!_recordingTimer.IsRunning)
			{
				var timeUntilNextRecord = _recordingTimer.TimeUntilNextRecording;
				// Uses the Minutes and Seconds components of the TimeSpan, so 2 min 5 s gives "2m
				// 5s" and 65 minutes gives "5m 0s".
				var leftTimeStr = string.Format(ReportInfoFormat, timeUntilNextRecord.Minutes, timeUntilNextRecord.Seconds);
				_messageReporter.ReportInfoSilent($"{PresenterBaseStrings.measurementNextRecord} {leftTimeStr}", null);
			}
		}
	}
}
