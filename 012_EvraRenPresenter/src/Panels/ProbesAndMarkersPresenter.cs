/*
 * Lets the user choose the active primitive type, clear all primitives and compute a correlation
 * template size for the current camera's reference data. OnWindowOpen subscribes to that reference
 * data and OnWindowClose unsubscribes, so the other members only work on a window that is open.
 * Each user action first calls ShowReferenceFramesIfPossible and stops if it returns false.
 * Whenever any change to the active primitive type is reported, the view shows a combined state
 * for all cameras in the scene, not just this one.
 */
using System.Drawing;
using System.Linq;
using JetBrains.Annotations;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Misc;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels {
    public class ProbesAndMarkersPresenter : CameraSingleViewSceneProjectPresenter<IProbesAndMarkersView> {
        /// <summary>
        /// Reference data of this presenter's camera; assigned in OnWindowOpen and set back to null
        /// in OnWindowClose, so it is only usable while the window is open.
        /// </summary>
        private ReferenceTrackedData _refDataPx;

        protected ProbesAndMarkersPresenter([NotNull] EvraRenApplicationUiServices appServices, [NotNull] IProbesAndMarkersView view) : base(appServices, view) { }

        protected override void OnWindowOpen() {
            base.OnWindowOpen();
            _refDataPx = CameraStorage.ReferenceData;
            _refDataPx.PropertyChanged += RefDataPx_PropertyChanged;
            // The view starts out showing this camera's state only; the combined all-camera state
            // appears after the first ActivePrimitiveType notification.
            View.SetActivePrimitiveTypeInUi(_refDataPx.ActivePrimitiveType, _refDataPx.IsHoleEntryActive);
        }

        protected override void OnWindowClose() {
            // The handler is detached before the field is cleared, so later notifications from the
            // storage no longer reach this closed presenter.
            _refDataPx.PropertyChanged -= RefDataPx_PropertyChanged;
            _refDataPx = null;
            base.OnWindowClose();
        }

        /// <summary>
        /// Returns false without changing anything when the reference frames cannot be shown, so
        /// the caller can revert its selection.
        /// </summary>
        public bool SetActivePrimitiveType(PrimitiveType activeType, bool isHoleEntryActive) {
            if (!ShowReferenceFramesIfPossible()) {
                return false;
            }
            _refDataPx.SetActivePrimitiveType(activeType, isHoleEntryActive);
            return true;
        }

        public void ClearAllPrimitives() {
            if (!ShowReferenceFramesIfPossible()) {
                return;
            }
            var settings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            // With nothing to remove, the method returns before any confirmation dialog is shown.
            if (_refDataPx.IsEmpty) {
                return;
            }

            // The DoNotShowClearAllDialog debugging flag can suppress the question; a "No" answer
            // leaves every primitive in place.
            if (!MessageReporter.ShowYesNoDialogIfNecessary(PresenterStrings.clearAllQuestion, settings.DebuggingParameters, x => x.DoNotShowClearAllDialog)) {
                return;
            }

            _refDataPx.RemoveEverything();
        }

        public void FindOptimalTemplateSize() {
            var correlationOptions = SettingsLocator.Instance.GetSettings<ComputationSettings>().CorrelationParameters.CorrelationInTimeParameters;
            if (SceneStorage.DetachedParameters.HasValue) {
                //temporary because we don't want to commit the change to Settings
                correlationOptions = (CorrelationOptions)correlationOptions.Clone();
                // The detached template size overrides the settings values only on the clone,
                // which is what the search below uses.
                correlationOptions.TemplateSizeWidth = SceneStorage.DetachedParameters.Value.TemplateSizeInTime.Width;
                correlationOptions.TemplateSizeHeight = SceneStorage.DetachedParameters.Value.TemplateSizeInTime.Height;
            }
            var newTemplateSize = FindOptimalTemplateSize(correlationOptions);
            if (!newTemplateSize.HasValue) {
                return;
            }

            // If the search returns 32, detached parameters get a new Size(32, 32); otherwise
            // width and height on the settings object both become 32 and ComputationSettings is
            // committed.
            if (SceneStorage.DetachedParameters.HasValue) {
                SceneStorage.DetachedParameters = SceneStorage.DetachedParameters.Value.ChangeTemplateSizeInTime(
                       new Size(newTemplateSize.Value, newTemplateSize.Value));
            } else {
                correlationOptions.TemplateSizeWidth = correlationOptions.TemplateSizeHeight = newTemplateSize.Value;
                SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
            }
        }

        [CanBeNull]
        private int? FindOptimalTemplateSize([NotNull] CorrelationOptions correlationOptions) {
            if (!ShowReferenceFramesIfPossible()) {
                return null;
            }
            // The frame at index 0 of this scene is taken only as a sample and is disposed when
            // the block ends; the search uses camera 0's reference data, whatever camera this
            // presenter shows.
            using (var anyFrame = ShownFramesManager.GetShownFrame(SceneIndex, 0)) {
                var templateSize = CorrelationTools.FindOptimalTemplateSize(SceneStorage.CameraStorages[0].ReferenceData, anyFrame.Value, correlationOptions);
                if (!templateSize.HasValue) {
                    MessageReporter.ReportInfo(PresenterStrings.failedToFindOptimalTemplateSize, null);
                }
                return templateSize;
            }
        }

        private void RefDataPx_PropertyChanged([NotNull] object sender, ReferenceTrackedDataPropertyName name) {
            if (name == ReferenceTrackedDataPropertyName.ActivePrimitiveType) {
                // Enum values compare by their underlying numbers, so Max picks the highest active
                // type of all cameras, and Any reports hole entry if one camera has it on.
                var activePrimitiveTypeDetectTypeAsFormality = SceneStorage.CameraStorages.Max(item => item.ReferenceData.ActivePrimitiveType);
                var isAnyHoleEntryActive = SceneStorage.CameraStorages.Any(item => item.ReferenceData.IsHoleEntryActive);
                View.SetActivePrimitiveTypeInUi(activePrimitiveTypeDetectTypeAsFormality, isAnyHoleEntryActive);
            }
        }
    }
}
