namespace EvraRen.Presenter.Base.Services.UiStates
{
    /// <summary>
    /// UI state the views read to enable or hide controls.
    /// </summary>
    public interface IUiState
    {
        /// <summary>
        /// Same name as IView.VetoWindowClose.
        /// </summary>
        bool VetoWindowClose { get; }


        // main window view
        bool IsResultsDisplayVisible { get; }

        bool IsRunTestButtonEnabled { get; }

        bool IsRecomputationButtonEnabled { get; }

        bool IsSnapButtonEnabled { get; }

        bool IsTestReadyButtonVisible { get; }


        bool IsSettingsEnabled { get; }

        bool AreMeasurementCheckboxesEnabled { get; }

        bool IsMainMenuEnabled { get; }


        bool IsSeekEnabled { get; }

        bool IsSavingIntervalEnabled { get; }

        bool IsBatchSizeEnabled { get; }

        bool IsTimerIntervalEnabled { get; }

        /// <summary>
        /// Indicates something that causes (partially) disabled UI. E.g. API got stop request, Idle test expected start.
        /// </summary>
        string IsRunTestExecutingEnabled { get; }

        /// <summary>
        /// Indicates something that causes (partially) disabled UI. E.g. API got start request, Idle test expected stop.
        /// </summary>
        string IsRecomputeExecutingEnabled { get; }


        /// <summary>
        /// A string despite the Is prefix, like the two members above.
        /// </summary>
        string IsPostProcessingExecutingEnabled { get; }

        string DoesPostProcessingNeedConfirmation { get; }


        /// <summary>
        /// Button state objects for the run-test and recompute buttons.
        /// </summary>
        CheckboxButtonStateProperties RunTestButtonStateProperties { get; }

        CheckboxButtonStateProperties RecomputeButtonStateProperties { get; }

        MainMenuState MainMenuState { get; }
    }
}
