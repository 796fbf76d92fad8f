/*
 * Modal dialog view that downloads frame ranges through a HighSpeedDownloadPresenter and shows the
 * figures and progress it reports. Before the dialog is shown, the owner must call Reinitialize to
 * supply the lazily created presenter and InitParameters with at least one range. On Shown the
 * presenter prepares using the first range, and Proceed starts the download of all ranges and
 * disables itself. The closing handler turns the outcome into OK, Cancel or Abort.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Dialogs;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Dialogs
{
    public partial class HighSpeedDownloadDialog : Form, IHighSpeedDownloadView
    {
        private IReadOnlyList<RangeI> _frameRangesToDownload;
        private Lazy<HighSpeedDownloadPresenter> _presenter;
        private ICursorManager _cursorManager;

        public HighSpeedDownloadDialog()
        {
            InitializeComponent();

            // In design mode the constructor stops after building the layout, so no handlers are
            // attached and no colours are applied.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            RegisterUiEvents();
            ColorSetupFactory.SetFormColorSettings(this);
        }

        /// <summary>
        /// Converts the WinForms result to EnhancedDialogResult by its numeric value.
        /// </summary>
        public EnhancedDialogResult ShowModal()
        {
            return (EnhancedDialogResult)ShowDialog();
        }

        private void RegisterUiEvents()
        {
            Shown += (s, e) => Link.RunEventHandler(() =>
                {
                    if (_frameRangesToDownload == null)
                    {
                        throw new InvalidOperationException("InitParameters() must be called.");
                    }

                    // Only the first range is used here, with its size plus one, so a RangeSize of
                    // 99 passes 100; StartDownload later receives the whole list.
                    _presenter.Value.PrepareForDownload(_frameRangesToDownload[0].RangeSize + 1);
                });

            FormClosing += (s, e) => Link.RunEventHandler(() =>
                {
                    // An OK result, set by NotifyDownloadFinished, closes unchanged. Otherwise a
                    // disabled Proceed button means a download was started, so it is aborted and
                    // the result becomes Abort; if no download was started the result becomes
                    // Cancel.
                    if (DialogResult != DialogResult.OK)
                    {
                        if (_proceedBtn.Enabled == false)
                        {
                            _presenter.Value.AbortDownload();
                            DialogResult = DialogResult.Abort;
                        }
                        else
                        {
                            DialogResult = DialogResult.Cancel;
                        }
                    }
                });

            _proceedBtn.Click += (s, e) => Link.RunEventHandler(() =>
                {
                    _presenter.Value.StartDownload(_frameRangesToDownload);
                    // The disabled button is the only record that a download was started; the
                    // closing handler reads it.
                    _proceedBtn.Enabled = false;
                });
        }

        #region Implementation of IView

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        #region IWindowView

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            // Value creates the presenter on first access in the Shown, Proceed and closing
            // handlers, so this must run before any of them.
            _presenter = factory.CreatePresenter<HighSpeedDownloadPresenter>();
        }

        public void ReleaseResources()
        {
        }

        void IWindowView.Close()
        {
            Close();
        }

        void IWindowView.Hide()
        {
            Hide();
        }

        void IWindowView.Activate()
        {
            Activate();
        }

        #endregion

        #region IView

        bool IView.Enabled
        {
            get => Enabled;

            set => Enabled = value;
        }

        #endregion

        #endregion

        #region Implementation of IHighSpeedDownloadView

        public void InitParameters(IReadOnlyList<RangeI> framesRangesToDownload)
        {
            if (framesRangesToDownload == null)
            {
                throw new ArgumentNullException();
            }

            if (framesRangesToDownload.Count == 0)
            {
                throw new ArgumentException("Non-empty range must be present.");
            }

            _frameRangesToDownload = framesRangesToDownload;
        }

        public void NotifyDownloadFinished()
        {
            DialogResult = DialogResult.OK;
        }

        public void ShowInfo(int cameraCount, int frameCount, double totalMbToDownload)
        {
            _selectedFramesTxt.Text = frameCount.ToString();
            _cameraCountTxt.Text = cameraCount.ToString();
            // Example: 12.34 shows as "12.3 MB".
            _dataAmountTxt.Text = $"{totalMbToDownload:0.0} MB";
        }

        public void UpdateProgress(int progressPercentage, int remainingTimeSeconds)
        {
            // Nothing is updated when Link is null. The percentage must lie within the progress
            // bar's Minimum and Maximum, or the setter throws.
            Link?.RunBlocking(() =>
            {
                _progressBar.Value = progressPercentage;
                // A remaining time of zero or less shows the unknown text instead of a time.
                _estDownloadTimeTxt.Text = remainingTimeSeconds > 0 ? FormatEstimatedTime(remainingTimeSeconds) : UiStrings.unknownStr;
            });
        }

        private static string FormatEstimatedTime(long remainingTimeSeconds)
        {
            // Splits the seconds into whole minutes and the remaining seconds; for example, 125
            // gives 2 and 5.
            return string.Format(Presenter.Base.Properties.PresenterBaseStrings.minSecFormat, remainingTimeSeconds / 60, remainingTimeSeconds % 60);
        }

        #endregion
    }
}
