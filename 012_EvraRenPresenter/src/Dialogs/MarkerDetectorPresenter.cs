/*
 * Edits marker detection parameters in a modal dialog that sits on a camera scene presenter. On
 * opening, the view is loaded from the computation settings, casting stored orientations to
 * tracker directions and unsigned edge counts to int. On closing, a clone of the stored parameters
 * is filled from the view and handed back as the dialog's modal data. Only the line options or
 * only the edge options are copied, depending on the selected marker type.
 */
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities.DomainTools;
using Direction = EvraRen.Domain.Computation.Trackers.Direction;

namespace EvraRen.Presenter.Dialogs
{
    public class MarkerDetectorPresenter : CameraSingleViewSceneProjectPresenter<IMarkerDetectorView>
    {
        /// <summary>
        /// Settings are looked up once, when the presenter is constructed.
        /// </summary>
        private readonly ComputationSettings _computationSettings =
            SettingsLocator.Instance.GetSettings<ComputationSettings>();

        protected MarkerDetectorPresenter(EvraRenApplicationUiServices appServices, IMarkerDetectorView view)
            : base(appServices, view)
        {
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            View.MarkerType = _computationSettings.MarkerDetectionParameters.Type;

            View.AutoPair = _computationSettings.MarkerDetectionParameters.AutoPair;

            // An enum-to-enum cast maps by underlying value, not by name.
            View.LineDirection = (Direction)_computationSettings.MarkerDetectionParameters.LineOptions.Direction;

            View.LineCount = _computationSettings.MarkerDetectionParameters.LineOptions.Count;

            View.EdgeDirection = (Direction)_computationSettings.MarkerDetectionParameters.EdgeOptions.Direction;

            View.EdgeBeforeCount = (int)_computationSettings.MarkerDetectionParameters.EdgeOptions.BeforeCenterCount;

            View.EdgeAfterCount = (int)_computationSettings.MarkerDetectionParameters.EdgeOptions.AfterCenterCount;
        }

        protected override void OnWindowClose()
        {
            // The clone is what gets edited and returned; callers read it from ModalData.
            var newParameters =
                (MarkerDetectionParameters)_computationSettings.MarkerDetectionParameters.Clone();

            newParameters.Type = View.MarkerType;

            newParameters.AutoPair = View.AutoPair;

            // The options of the type not selected keep their cloned values.
            if (newParameters.Type == MarkerDetectorType.Line)
            {
                newParameters.LineOptions.Direction = (LocalizedOrientation)View.LineDirection;

                newParameters.LineOptions.Count = View.LineCount;
            }
            else if (newParameters.Type == MarkerDetectorType.Edge)
            {
                newParameters.EdgeOptions.Direction = (LocalizedOrientation)View.EdgeDirection;

                // The cast does no range check; the counts from the view are expected to be
                // non-negative.
                newParameters.EdgeOptions.BeforeCenterCount = (uint)View.EdgeBeforeCount;

                newParameters.EdgeOptions.AfterCenterCount = (uint)View.EdgeAfterCount;
            }

            // ModalData is set before the base close logic runs.
            View.ModalData = newParameters;

            base.OnWindowClose();
        }
    }
}
