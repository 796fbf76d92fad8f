/*
 * Keeps the heartbeat provider's beat filtering and timer interval in step with the system
 * settings and the current UI state. The constructor subscribes to settings changes and UI-state
 * changes and applies the current values once straight away; Dispose removes both subscriptions. A
 * UI-state change recomputes only which beats are used, while a change of ApplicationParameters
 * also resets the timer interval.
 */
using System;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services
{
	/// <summary>
	/// Right now, simply sets heartbeat provider rate coefficient to value gotten from settings.
	/// </summary>
	public sealed class HeartBeatRateChanger : IDisposable
	{
		private readonly IHeartBeatProvider _provider;
		private readonly SystemSettings _systemSettings;
		private readonly UiStateManager _uiStateManager;

		public HeartBeatRateChanger(IHeartBeatProvider provider, UiStateManager uiStateManager, SystemSettings systemSettings)
		{
			_provider = provider ?? throw new ArgumentNullException(nameof(provider));
			_uiStateManager = uiStateManager ?? throw new ArgumentNullException(nameof(uiStateManager));
			_systemSettings = systemSettings ?? throw new ArgumentNullException(nameof(systemSettings));

			_systemSettings.PropertyChanged += SystemSettings_PropertyChanged;
			_uiStateManager.UiStateChanged += UiStateManager_UiStateChanged;

			// Applies the settings at once, so the provider does not run on its defaults until the
			// first change event arrives.
			RefreshTimer(alsoChangeTickSpeedWhenOnUiThread: true);
		}

		public void Dispose()
		{
			_systemSettings.PropertyChanged -= SystemSettings_PropertyChanged;
			_uiStateManager.UiStateChanged -= UiStateManager_UiStateChanged;
		}

		private void SystemSettings_PropertyChanged(object sender, SystemSettingPropertyName args)
		{
			// Any other settings property is ignored, so unrelated edits leave the provider
			// untouched.
			if (args == SystemSettingPropertyName.ApplicationParameters)
			{
				RefreshTimer(alsoChangeTickSpeedWhenOnUiThread: true);
			}
		}

		private void UiStateManager_UiStateChanged(object sender, EventArgs e)
		{
			// A UI-state change recomputes only the beat filter and leaves the timer interval as
			// it is.
			RefreshTimer(alsoChangeTickSpeedWhenOnUiThread: false);
		}

		private void RefreshTimer(bool alsoChangeTickSpeedWhenOnUiThread)
		{
			var currentState = _uiStateManager.CurrentState;
			// A test or a recompute counts as busy whether it is starting or already running.
			bool perfWorkflowGoingOn = currentState is TestStartingOrRunningState || currentState is RecomputeStartingOrRunningState;

			var appParameters = _systemSettings.ApplicationParameters;
			// While busy, only every UiRefreshNthWhenRunning-th beat is used (a value of 5 keeps
			// one beat in five); otherwise the value 1 keeps every beat.
			_provider.UseEveryNthBeat(perfWorkflowGoingOn ? appParameters.UiRefreshNthWhenRunning: 1);

			if (alsoChangeTickSpeedWhenOnUiThread)
			{
				// The interval comes from UiRefreshPeriodMsWhenIdle, whatever the current state.
				_provider.SetBeatTimerInterval(appParameters.UiRefreshPeriodMsWhenIdle);
			}
		}
	}
}
