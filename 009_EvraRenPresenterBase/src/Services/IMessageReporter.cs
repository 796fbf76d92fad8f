/*
 * Central channel for user feedback: progress reporting, blocking-operation events, and info,
 * warning and error messages. Most reporting methods take one text for the UI and another for the
 * log. Silent variants sit beside the shown ones. Questions return EnhancedDialogResult, either
 * directly or inside CustomDialogResult.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace EvraRen.Presenter.Base.Services
{
    public interface IMessageReporter
    {
        bool SilentMode { get; }

        bool Responsive { get; }


        /// <summary>
        /// Event pair raised around a blocking operation, at its start and its finish.
        /// </summary>
        event EventHandler BlockingOperationStarting;

        event EventHandler BlockingOperationFinished;


        // =========== PROGRESS REPORTING ===========


        [Localizable(true)]
        void RunBlockingWithReporting(Action blockingOperation, string infoMessage = null);

        void StartProgressAutoReporting();

        void HideProgressBar();

        void ReportOperationProgress(int percentage);


        // =========== USER FEEDBACKS MESSAGES ===========


        [Localizable(true)]
        void ReportInfoSilent(string infoMessageForUi, string infoMessageForLog);

        [Localizable(true)]
        void ReportInfo(string infoMessageForUi, string infoMessageForLog);

        [Localizable(true)]
        void ReportWarning(string warningMessageForUi, string warningMessageForLog);

        [Localizable(true)]
        void ReportWarningSilent(string warningMessageForUi, string warningMessageForLog);

        [Localizable(true)]
        EnhancedDialogResult ReportWarningYesNo(string warningMessageForUi, string warningMessageForLog);

        [Localizable(true)]
        void ReportError(string errorMessageForUi, string errorMessageForLog, Exception ex);

        [Localizable(true)]
        void ReportErrorSilent(string errorMessageForUi, string errorMessageForLog, Exception ex);

        /// <summary>
        /// Unlike the other error methods, this takes a single message plus a collection of error
        /// strings, not a UI and log pair.
        /// </summary>
        [Localizable(true)]
        void ReportErrors(string errorMessage, IReadOnlyCollection<string> errors);

        /// <summary>
        /// The expression selects a bool property on propertyObject that acts as the
        /// do-not-show-again flag. The answer comes back as a bool, not a dialog result.
        /// </summary>
        bool ShowYesNoDialogIfNecessary<T>(string localizedMessage, T propertyObject, Expression<Func<T, bool>> doNotShowAgainProperty);

        [Localizable(true)]
        CustomDialogResult<EnhancedDialogResult> AskYesNoQuestion(string localizedQuestion, bool displayDoNotShowAgain = false);
    }
}
