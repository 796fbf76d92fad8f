/*
 * Edits vibrography parameters in a modal dialog. When the window opens, the view is filled from
 * the presentation settings. When it closes, a clone of the stored parameters takes the view's
 * values and becomes the dialog's modal data. If the data step or window size setter throws, a
 * warning is shown and the cloned value stays. The two octave band limits are assigned in an order
 * chosen by comparing the stored first centre with the new last band.
 */
using System;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities.DomainTools;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Properties;


namespace EvraRen.Presenter.Dialogs
{
    public class VibrographySettingsPresenter : MasterViewProjectLifetimeAwarePresenter<IVibrographySettingsView>
    {
        /// <summary>
        /// Settings are looked up once, when the presenter is constructed.
        /// </summary>
        private readonly PresentationSettings _presentationSettings =
            SettingsLocator.Instance.GetSettings<PresentationSettings>();

        protected VibrographySettingsPresenter(EvraRenApplicationUiServices appServices,
            IVibrographySettingsView view)
            : base(appServices, view)
        {
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            MasterView.Method = _presentationSettings.VibrographyParameters.Method;
            MasterView.WindowType = _presentationSettings.VibrographyParameters.WindowType;
            MasterView.DataStep = _presentationSettings.VibrographyParameters.DataStep;
            MasterView.WindowSize = _presentationSettings.VibrographyParameters.WindowSize;
            MasterView.LastBandFrequency = _presentationSettings.VibrographyParameters.OctaveAnalysisParameters.MaxAllowedCenter;
            MasterView.FirstBandFrequency = _presentationSettings.VibrographyParameters.OctaveAnalysisParameters.FirstNominalCenter;
            MasterView.OctaveFractionNumber = _presentationSettings.VibrographyParameters.OctaveAnalysisParameters.OctaveFraction;
        }

        protected override void OnWindowClose()
        {
            var newParameters =
                (VibrographyParameters)_presentationSettings.VibrographyParameters.Clone();

            newParameters.Method = MasterView.Method;
            newParameters.WindowType = MasterView.WindowType;

            try
            {
                // The setter may reject the value; the catch keeps the previous value and warns
                // instead of aborting the close.
                newParameters.DataStep = MasterView.DataStep;
            }
            catch (Exception)
            {
                // The warning text starts with the rejected value, then the localized explanation.
                var problemMessage = MasterView.DataStep + " " + PresenterStrings.dataStepInvalidWarning;
                MessageReporter.ReportWarning(problemMessage, null);
            }
            try
            {
                newParameters.WindowSize = MasterView.WindowSize;
            }
            catch (Exception)
            {
                var problemMessage = MasterView.WindowSize + " " + PresenterStrings.windowSizeInvalidWarning;
                MessageReporter.ReportWarning(problemMessage, null);
            }

            // When the stored first centre lies above the new last band, the first centre is
            // lowered before the maximum is set; otherwise the maximum is set first. For a valid
            // view range, the first centre is therefore never above the maximum between the two
            // assignments. Example: stored first 100, view range 10 to 50; since 100 > 50, the
            // first centre becomes 10 and then the maximum 50.
            if (newParameters.OctaveAnalysisParameters.FirstNominalCenter > MasterView.LastBandFrequency)
            {
                newParameters.OctaveAnalysisParameters.FirstNominalCenter = MasterView.FirstBandFrequency;
                newParameters.OctaveAnalysisParameters.MaxAllowedCenter = MasterView.LastBandFrequency;
            }
            else
            {
                newParameters.OctaveAnalysisParameters.MaxAllowedCenter = MasterView.LastBandFrequency;
                newParameters.OctaveAnalysisParameters.FirstNominalCenter = MasterView.FirstBandFrequency;
            }

            newParameters.OctaveAnalysisParameters.OctaveFraction = MasterView.OctaveFractionNumber;
            // ModalData is set before the base close logic runs.
            MasterView.ModalData = newParameters;

            base.OnWindowClose();
        }

        protected override void OnProjectOpened()
        {
            return;
        }

        protected override void OnProjectClosing()
        {
            return;
        }

    }
}
