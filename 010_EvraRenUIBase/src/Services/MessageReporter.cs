using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Forms;
using EvraRen.Domain.Cameras;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.Utilities;
using OpenGLCanvasBase;
using log4net;

namespace EvraRen.UI.Base.Services
{
    /// <summary>
    /// Message reporter is a singleton class, which purpose is to ensure correct information printing.
    /// Moreover it handles OpenGLCanvasException and CameraLibraryException, whose message strings differ according to library versions
    /// Setting reporting objects (typically MainForm) is mandatory.
    /// </summary>
    public sealed class MessageReporter : SingleInstanceClass<MessageReporter>, IMessageReporter, IDisposable
    {
        #region Static Fields

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Fields

        // reporting objects
        private Control _governingControl;
        private ToolStripProgressBar _progressBar;
        private ToolStripStatusLabel _statusLabel;

        // long running task related stuff
        private int _blockingOps;

        // background dialog service instance
        private readonly BackgroundDialogService _backgroundDialogService = new BackgroundDialogService(() =>
        {
            // TopMost is set in Load, so the dialog stays above the main window while the UI is
            // blocked.
            var dialog = new SimpleProgressDialog { StartPosition = FormStartPosition.CenterScreen};
            dialog.Load += (s, e) =>
            {
                dialog.TopMost = true;
            };
            return dialog;
        });

        // deferred reports
        private readonly List<Action> _pendingReports = new List<Action>();

        #endregion

        #region Constructors

        /// <summary>
        /// SilentMode is fixed here and cannot change for the lifetime of the instance.
        /// </summary>
        internal MessageReporter(bool useSilentMode)
        {
            SilentMode = useSilentMode;
        }

        #endregion

        #region Methods

        public void Dispose()
        {
            _backgroundDialogService.Dispose();
        }

        #endregion

        #region Interface Implementations

        #region IWithInitializationCheck

        /// <summary>
        /// sets reporting obejcts
        /// </summary>
        /// <param name="governingControl"></param>
        /// <param name="statusLabel"></param>
        /// <param name="progressBar"></param>
        public void SetReportingObjects(Control governingControl, ToolStripStatusLabel statusLabel, ToolStripProgressBar progressBar)
        {
            // Responsive and RunBlockingWithReporting throw until this has run, and
            // ReportInfoSilent skips its UI part until then.
            _governingControl = governingControl ?? throw new ArgumentNullException("governingControl");
            _statusLabel = statusLabel ?? throw new ArgumentNullException("statusLabel");
            _progressBar = progressBar ?? throw new ArgumentNullException("progressBar");

            // The bar stays hidden until a progress report or auto reporting shows it.
            _progressBar.Visible = false;
        }

        #endregion

        #region IProgressReporter

        /// <summary>
        /// identifies notorious exceptions, such as OpenGLCanvasException, CameraLibraryException, CaptureException... and formats their messages to stay consistent
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public string IdentifyNotoriousExceptions(Exception ex, string defaultMessage = "")
        {
            // Precedence is OpenGL, then camera, then defaultMessage, then ex.Message. Only ex and
            // its direct InnerException are inspected. A matched exception overrides
            // defaultMessage.
            string generatedMessage = ex.Message;
            if (ex is OpenGLCanvasException || ex.InnerException is OpenGLCanvasException)
            {
                generatedMessage = UIBaseResources.openGLCanvasCriticalError + Environment.NewLine + Environment.NewLine;
                // Takes ex itself when it matches, otherwise the inner exception that caused this
                // branch.
                OpenGLCanvasException glEx = ex as OpenGLCanvasException ?? (OpenGLCanvasException)ex.InnerException;
                generatedMessage += UIBaseResources.openGLDetectedVersion + Environment.NewLine + glEx.VersionInfo;
            }
            else if (CameraLibrary.IdentifyCameraException(ex) || CameraLibrary.IdentifyCameraException(ex.InnerException))
            {
                generatedMessage = UIBaseResources.cameraLibraryCriticalError;
            }
            else if (!string.IsNullOrEmpty(defaultMessage))
            {
                generatedMessage = defaultMessage;
            }

            return generatedMessage;
        }

        /// <summary>
        /// True if the message reporter suppresses any modal messages (should typically apply during application shutdown).
        /// This mode will greately increase shutdown time of the whole application
        /// </summary>
        public bool SilentMode { get; }

        #endregion

        #region IBusyFlagSource

        /// <summary>
        /// True if the associated main form is responsive
        /// </summary>
        public bool Responsive
        {
            get
            {
                if (_governingControl == null)
                {
                    throw new InvalidOperationException("Initialize message reporter by setting the reporting objects!");
                }

                bool responsive = false;
                _governingControl.InvokeIfRequired(() =>
                {
                    // A hidden control counts as responsive. A visible one is responsive only
                    // while it can take focus, which a modal dialog prevents.
                    responsive = _governingControl.CanFocus || !_governingControl.Visible;
                });

                return responsive;
            }
        }

        #endregion

        #region IMessageReporter

        /// <summary>
        /// Notification event that a blocking operation as part of reporting execution will be performed
        /// </summary>
        public event EventHandler BlockingOperationStarting;

        /// <summary>
        /// Notification event that a blocking operation as part of reporting execution has been finished
        /// </summary>
        public event EventHandler BlockingOperationFinished;

        /// <summary>
        /// runs long running blocking operation with background dialog service related operations
        /// </summary>
        /// <param name="blockingOperation"></param>
        /// <param name="infoMessage"></param>
        public void RunBlockingWithReporting(Action blockingOperation, string infoMessage = null)
        {
            if (_governingControl == null)
            {
                throw new InvalidOperationException("Initialize message reporter by setting the reporting objects!");
            }

            // Both events are raised on the calling thread outside the marshalled work. Finished
            // is raised even when the operation throws.
            BlockingOperationStarting?.Invoke(this, EventArgs.Empty);

            try
            {
                _governingControl.InvokeIfRequired(() =>
                {
                    // The counter allows nesting. With outer and inner calls it goes 1, 2, 1, 0,
                    // and queued reports flush only at 0, after the outermost call ends.
                    _blockingOps += 1;
                    _backgroundDialogService.Show(infoMessage);
                    try
                    {
                        blockingOperation();
                    }
                    finally
                    {
                        // Hiding and decrementing in finally keeps an exception from leaving the
                        // counter raised and the queue stuck.
                        _backgroundDialogService.Hide();

                        _blockingOps -= 1;
                        if (_blockingOps == 0)
                        {
                            // Reports run in queue order. The counter is already 0 here, so a
                            // report raised during the flush is shown at once instead of being
                            // added to the list being iterated.
                            _pendingReports.ForEach(report => report());
                            _pendingReports.Clear();
                        }
                    }
                });
            }
            finally
            {
                BlockingOperationFinished?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// starts automatic reporting of processes in marquee style
        /// </summary>
        public void StartProgressAutoReporting()
        {
            // Marquee style is for work of unknown length; ReportOperationProgress switches back
            // to blocks.
            _governingControl.InvokeIfRequired(() =>
            {
                _progressBar.Style = ProgressBarStyle.Marquee;
                _progressBar.Visible = true;
                _governingControl.Update();
            });
        }

        /// <summary>
        /// hides progress bar
        /// </summary>
        public void HideProgressBar()
        {
            _governingControl.InvokeIfRequired(() =>
            {
                _progressBar.Visible = false;
            });
        }

        /// <summary>
        /// reports progress using ToolStripProgressBar with specified percentage completion
        /// </summary>
        /// <param name="percentage"></param>
        public void ReportOperationProgress(int percentage)
        {
            _governingControl.InvokeIfRequired(() =>
            {
                _backgroundDialogService.UpdatePercentageIfShown(percentage);

                _progressBar.Style = ProgressBarStyle.Blocks;
                // ToolStripProgressBar throws ArgumentOutOfRangeException for a value outside
                // Minimum to Maximum. The bar hides at 100 or more, so reporting 100 both fills
                // and hides it.
                _progressBar.Value = percentage;
                _progressBar.Visible = percentage < 100;
                // Forces a repaint now, because the UI thread may be busy with the reported work.
                _governingControl.Update();
            });
        }

        /// <summary>
        /// reports information silently through GUI controls
        /// </summary>
        /// <param name="infoMessageForUi"></param>
        /// <param name="infoMessageForLog"></param>
        public void ReportInfoSilent(string infoMessageForUi, string infoMessageForLog)
        {
            // Logging works even before reporting objects are set; only the UI update is skipped.
            if (!string.IsNullOrEmpty(infoMessageForLog))
            {
                Log.Info(infoMessageForLog);
            }

            if (_governingControl == null)
            {
                return;
            }

            _governingControl.InvokeIfRequired(() =>
            {
                _backgroundDialogService.UpdateTitleIfShown(infoMessageForUi);
                _statusLabel.Text = infoMessageForUi;
            });
        }

        /// <summary>
        /// reports only simple information
        /// </summary>
        /// <param name="infoMessageForUi"></param>
        /// <param name="infoMessageForLog"></param>
        public void ReportInfo(string infoMessageForUi, string infoMessageForLog)
        {
            if (!string.IsNullOrEmpty(infoMessageForLog))
            {
                Log.Info(infoMessageForLog);
            }

            // In silent mode the message is logged but no dialog is shown.
            if (SilentMode)
            {
                return;
            }

            // During a blocking operation the dialog is queued and shown when the last one
            // finishes.
            ReportOrEnqueue(() =>
            {
                MessageBox.Show(_governingControl, infoMessageForUi, UIBaseResources.info, MessageBoxButtons.OK, MessageBoxIcon.Information);
            });
        }

        /// <summary>
        /// reports warning message, where system output can continue
        /// </summary>
        /// <param name="warningMessageForUi"></param>
        /// <param name="warningMessageForLog"></param>
        public void ReportWarning(string warningMessageForUi, string warningMessageForLog)
        {
            if (!string.IsNullOrEmpty(warningMessageForLog))
            {
                Log.Warn(warningMessageForLog);
            }

            if (SilentMode)
            {
                return;
            }

            ReportOrEnqueue(() =>
            {
                MessageBox.Show(_governingControl, warningMessageForUi, UIBaseResources.warningHeader, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            });
        }

        /// <summary>
        /// reports warning message, where system output can continue if warning message is ignored using GUI controls
        /// </summary>
        /// <param name="warningMessageForUi"></param>
        /// <param name="warningMessageForLog"></param>
        public void ReportWarningSilent(string warningMessageForUi, string warningMessageForLog)
        {
            // The log message is written without an empty check, unlike the other report methods.
            Log.Warn(warningMessageForLog);

            _governingControl.InvokeIfRequired(() =>
            {
                _statusLabel.Text = warningMessageForUi;
            });
        }

        /// <summary>
        /// reports warning message and returns inouts from the user
        /// </summary>
        /// <param name="warningMessageForUi"></param>
        /// <param name="warningMessageForLog"></param>
        public EnhancedDialogResult ReportWarningYesNo(string warningMessageForUi, string warningMessageForLog)
        {
            if (!string.IsNullOrEmpty(warningMessageForLog))
            {
                Log.Warn(warningMessageForLog);
            }

            // A yes/no answer is needed immediately, so it cannot be queued like other dialogs.
            // This check comes before SilentMode, so it throws in silent mode too.
            if (_blockingOps > 0)
            {
                throw new InvalidOperationException("Cannot show a modal yes/no dialog during a blocking operation!");
            }

            if (SilentMode)
            {
                // Silent mode answers Yes, letting shutdown continue without user input.
                return EnhancedDialogResult.Yes;
            }

            EnhancedDialogResult result = EnhancedDialogResult.None;
            // The cast assumes EnhancedDialogResult shares DialogResult's numeric values for Yes
            // and No.
            _governingControl.InvokeIfRequired(() => result = (EnhancedDialogResult)MessageBox.Show(_governingControl, warningMessageForUi, UIBaseResources.warningHeader,
                                                                              MessageBoxButtons.YesNo, MessageBoxIcon.Warning));
            return result;
        }

        /// <summary>
        /// reports critical error with message passed providing complementary information about the error
        /// checks for notorious exceptions causing critical errors
        /// </summary>
        /// <param name="errorMessageForUi"></param>
        /// <param name="errorMessageForLog"></param>
        public void ReportError(string errorMessageForUi, string errorMessageForLog, Exception ex)
        {
            // Logged even in silent mode. The text is built before queueing, so a deferred dialog
            // shows the state at report time.
            Log.Error(errorMessageForLog, ex);
            if (SilentMode)
            {
                return;
            }

            string errorMsgExtended = errorMessageForUi + Environment.NewLine + Environment.NewLine + IdentifyNotoriousExceptions(ex);
            ReportOrEnqueue(() =>
            {
                CustomErrorReportingBox.ShowError(UIBaseResources.errorHeader, errorMsgExtended);
            });
        }

        /// <summary>
        /// reports critical error with message passed using GUI controls
        /// checks for notorious exceptions causing critical errors
        /// </summary>
        /// <param name="errorMessageForUi"></param>
        /// <param name="errorMessageForLog"></param>
        /// <param name="ex">Exception associated with the error</param>
        public void ReportErrorSilent(string errorMessageForUi, string errorMessageForLog, Exception ex)
        {
            Log.Error(errorMessageForLog, ex);
            _governingControl.InvokeIfRequired(() =>
            {
                _statusLabel.Text = errorMessageForUi;
            });
        }

        /// <summary>
        /// reports critical errors with message and list of specific error strings
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="errors"></param>
        public void ReportErrors(string errorMessage, IReadOnlyCollection<string> errors)
        {
            // Nothing is logged here, so in silent mode these errors leave no trace.
            if (SilentMode)
            {
                return;
            }

            // For "Failed" with errors "a" and "b", the result is "Failed", a blank line, " - a",
            // a blank line, " - b", and a final blank line.
            string errorMsgFull = errorMessage + Environment.NewLine + Environment.NewLine;
            foreach (var e in errors)
            {
                errorMsgFull += " - " + e + Environment.NewLine + Environment.NewLine;
            }
            ReportOrEnqueue(() =>
            {
                CustomErrorReportingBox.ShowError(UIBaseResources.errorHeader, errorMsgFull);
            });
        }

        /// <summary>
        /// checks if show warning is enabled, returns true if no warning dialog results in cancel action
        /// </summary>
        /// <param name="localizedMessage"></param>
        /// <param name="propertyObject"></param>
        /// <param name="doNotShowAgainProperty"></param>
        /// <returns></returns>
        public bool ShowYesNoDialogIfNecessary<T>(string localizedMessage, T propertyObject, Expression<Func<T, bool>> doNotShowAgainProperty)
        {
            if (SilentMode)
            {
                return true;
            }

            // The expression must be a direct access to a readable and writable bool property,
            // such as x => x.Flag. Fields, method calls or converted bodies fail these casts.
            PropertyInfo pi = (PropertyInfo)((MemberExpression)doNotShowAgainProperty.Body).Member;
            bool checkBoxAlreadyChecked = (bool)pi.GetValue(propertyObject, null);
            if (checkBoxAlreadyChecked)
            {
                return true;
            }

            // The do-not-show-again choice is stored only with a Yes answer. No returns false and
            // leaves the property unchanged.
            var result = AskYesNoQuestion(localizedMessage, true);
            if (result.Result != EnhancedDialogResult.Yes)
            {
                return false;
            }

            if (result.IsChecked)
            {
                pi.SetValue(propertyObject, true, null);
            }
            return true;
        }

        /// <summary>
        /// does not execute if in SilentMode <see cref="SilentMode"/>
        /// shows a warning dialog with Yes/No buttons, returns the dialog result and the check box state, Yes if message has been suppressed by the user
        /// </summary>
        /// <param name="localizedQuestion"></param>
        /// <param name="displayDoNotShowAgain"></param>
        public CustomDialogResult<EnhancedDialogResult> AskYesNoQuestion(string localizedQuestion, bool displayDoNotShowAgain = false)
        {
            if (SilentMode)
            {
                // Silent mode answers Yes with the checkbox unchecked, so no preference is stored.
                return new CustomDialogResult<EnhancedDialogResult>(EnhancedDialogResult.Yes, false);
            }
            var yesNoQuestionButtons = CommonButtonsFactory.CreateYesNoQuestion(localizedQuestion, displayDoNotShowAgain);
            return CustomMessageBox.Show<EnhancedDialogResult>(yesNoQuestionButtons);
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// executes action if not in blocking mode, else enqueues the action
        /// </summary>
        /// <param name="report"></param>
        private void ReportOrEnqueue(Action report)
        {
            if (_blockingOps == 0)
            {
                _governingControl.InvokeIfRequired(report);
                return;
            }

            // Queued reports run from RunBlockingWithReporting once the counter returns to 0.
            _pendingReports.Add(report);
        }

        #endregion
    }
}
