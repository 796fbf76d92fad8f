/*
 * Runs a pair of stereo calibration canvases, left and right. When the window opens it loads the
 * saved marker positions, or starts empty, links both sides through a reference-data aggregator,
 * and pushes the current frames and template size to the views. Marker detection runs on the left
 * frame only, and each detected point gets a new project id before it is added to the left view.
 * On close it releases its copied detection frames, writes both views' reference data back to the
 * scene's calibration-points file, and removes its settings and aggregator handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.ReferenceAggregation;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
    public class CalibrationGLCanvasPanelPresenter : SceneProjectPresenterBase<ICalibrationGLCanvasPanelView>
    {
        #region Fields

        /// <summary>
        /// Index of each side in Views, in the loaded reference-data array and in the shown frames;
        /// 0 is always the left side.
        /// </summary>
        private const int LeftId = 0;
        private const int RightId = 1;
        private readonly IStereoCalibrationForLargeObjectView _stereoCalibrationWindowView;
        /// <summary>
        /// Copies of the shown frames, owned here so marker detection can use them after the
        /// shown-frames handle is disposed; null until RefreshFrames runs and again after
        /// RemoveDetectionFramesIfAny.
        /// </summary>
        private CountedRef<CameraFrameData>[] _detectionFrames;
        private readonly ComputationSettings _computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
        /// <summary>
        /// Created on window open and disposed on close; its DataChanged event redraws the markers
        /// on both views.
        /// </summary>
        private StereoReferenceDataAggregator _refDataAggregator;

        #endregion

        #region Constructors

        protected CalibrationGLCanvasPanelPresenter(EvraRenApplicationUiServices appServices,
            IStereoCalibrationForLargeObjectView view, ICalibrationGLCanvasPanelView[] views)
            :
                base(appServices, views)
        {
            // Exactly two views are required because every method indexes them with LeftId and
            // RightId.
            if (views.Length != 2)
            {
                throw new ArgumentOutOfRangeException("views", "Two CalibrationGLCanvasPanelViews must be used for initialization.");
            }

            _stereoCalibrationWindowView = view;
        }

        #endregion

        #region PresenterBase

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();
            // This check runs after base setup, so SceneStorage is already available when it is
            // tested.
            if (!(SceneStorage is StereoSceneStorage))
            {
                throw new ArgumentException("CalibrationGLCanvasPanelPresenter can be used only with StereoSceneStorage.");
            }

            var refDataRects = LoadRefDataPx();
            // LoadRefDataPx returns null for a missing or unreadable file, and each side then
            // starts from new empty reference data; loaded and new data are both initialized with
            // all nulls.
            var refDataLeft  = refDataRects?[LeftId] ?? new ReferenceTrackedData();
            refDataLeft.Initialize(null, null, null, null, null);
            var refDataRight = refDataRects?[RightId] ?? new ReferenceTrackedData();
            refDataRight.Initialize(null, null, null, null, null);

            // The scene's stored stereo template size is passed when detached parameters exist;
            // otherwise null is passed.
            _refDataAggregator = new StereoReferenceDataAggregator(new[] {refDataLeft, refDataRight}, SceneStorage.DetachedParameters?.TemplateSizeStereo, false);
            _refDataAggregator.DataChanged += RefDataAggregator_DataChanged;

            _computationSettings.PropertyChanged += ComputationSettings_PropertyChanged;
            Views[LeftId].ReferenceDataPx = refDataLeft;
            Views[RightId].ReferenceDataPx = refDataRight;
            // Names are registered only once both views hold their data; OnWindowClose unregisters
            // them.
            Views.ForEach(view => view.ReferenceDataPx.RegisterAllNames());

            UpdateTemplateSize();
            // RefreshFrames calls into _refDataAggregator, so it must come after the aggregator is
            // created above.
            RefreshFrames();
        }

        protected override void OnWindowClose()
        {
            // Frame copies are released and the data saved before the aggregator is torn down; the
            // handler is removed before Dispose so no DataChanged reaches the views afterwards.
            RemoveDetectionFramesIfAny();
            SaveRefDataPx();

            _computationSettings.PropertyChanged -= ComputationSettings_PropertyChanged;
            _refDataAggregator.DataChanged -= RefDataAggregator_DataChanged;
            _refDataAggregator.Dispose();
            _refDataAggregator = null;
            Views.ForEach(view => view.ReferenceDataPx.UnregisterAllNames());
            base.OnWindowClose();
        }

        #endregion

        #region IPanelPresenter

        /// <summary>
        /// Markers can be added by click only on the left view.
        /// </summary>
        public void ActivateAddingMarkerByClick(bool active)
        {
            Views[LeftId].AddMarkerByClickActive = active;
        }

        /// <summary>
        /// Takes the frames shown for this scene, replaces any earlier detection copies with fresh
        /// copies, shows the left and right frames (null when a side has none) and passes the
        /// frames to the aggregator. The using block disposes the shown-frames handle, so detection
        /// relies on the copies made here.
        /// </summary>
        public void RefreshFrames()
        {
            using (var frames = ShownFramesManager.GetShownFrames(SceneIndex))
            {
                RemoveDetectionFramesIfAny();
                _detectionFrames = frames.CopyOrNull();
                Views[LeftId].DisplayImage(frames[LeftId].GetValueOrNull());
                Views[RightId].DisplayImage(frames[RightId].GetValueOrNull());
                _refDataAggregator.SetFrames(frames);
            }
        }

        public void ClearAllMarkers()
        {
            // Only the left view is cleared.
            Views[LeftId].ClearAll();
        }

        public void DetectMarkers()
        {
            // FindMarkers may return null, which AddMarkers treats as nothing to add.
            var detectedPoints = FindMarkers();
            AddMarkers(detectedPoints);
        }

        public IReadOnlyList<string> GetMarkerNames()
        {
            return Views[LeftId].ReferenceDataPx.GetPointProbes().Select(item => item.Name).ToArray();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns null when no detection frames are held, when gray-coded marker detection is
        /// configured, or when the left frame is empty; otherwise runs the detector on the left
        /// frame under MessageReporter's blocking run and returns the points it found.
        /// </summary>
        private IList<DoublePoint> FindMarkers()
        {
            IList<DoublePoint> detectedPoints = null;

            if (_detectionFrames == null)
            {
                return null;
            }
            if (SettingsLocator.Instance.GetSettings<ComputationSettings>().MarkerDetectionParameters.Type == MarkerDetectorType.GrayCodedMarkers)
            {
                return null;
            }

            var frameRef = _detectionFrames[LeftId];
            if (frameRef?.Value == null)
            {
                return null;
            }
            // The detector is disposed only after the blocking run has finished and the lambda has
            // set detectedPoints.
            using (var detector = new MarkerDetector())
            {
                detector.SetFrame(frameRef);
                MessageReporter.RunBlockingWithReporting(() =>
                {
                    detectedPoints = detector.Detect(out _, null);
                });
                return detectedPoints;
            }
        }

        private void AddMarkers(IList<DoublePoint> markersPositions)
        {
            if (markersPositions != null)
            {
                // Each detected point gets its own id of the on-camera-image marker kind and is
                // cast to PointF before it is added to the left view.
                var idProvider = UniqueIdService.Instance.ProjectIdProvider;
                foreach (var marker in markersPositions)
                {
                    var id = idProvider.GetId(ProjectUniqueIdType.MarkerOnCameraImage);
                    Views[LeftId].AddMarker(id, (PointF)marker);
                }
            }
        }

        private void RemoveDetectionFramesIfAny()
        {
            // Disposes each held copy, skipping null entries, and clears the array so a second
            // call does nothing.
            if (_detectionFrames != null)
            {
                foreach (var frame in _detectionFrames)
                {
                    frame?.Dispose();
                }
                _detectionFrames = null;
            }
        }

        private void SaveRefDataPx()
        {
            // Both views' data is saved in Views order, which is the left-then-right order that
            // LoadRefDataPx reads back. A failure is reported with the localized message plus the
            // invariant-culture text as details, and it is not rethrown, so closing continues.
            var serializedPath = SceneStorage.FilePaths.GetStereoCalibraionPointsFilePath();
            var rects = Views.Select(item => item.ReferenceDataPx).ToArray();
            try
            {
                ObjectSerializer<ReferenceTrackedData[]>.Serialize(serializedPath, rects, false);
            }
            catch (Exception e)
            {
                string details = PresenterStrings.ResourceManager.GetString("saveStereoCalibPointLocationsFailed", CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterStrings.saveStereoCalibPointLocationsFailed, details, e);
            }
        }

        private ReferenceTrackedData[] LoadRefDataPx()
        {
            // Returns null when the file is absent, or when it cannot be deserialized, in which
            // case the error is also reported.
            var pointsStorageFile = SceneStorage.FilePaths.GetStereoCalibraionPointsFilePath();
            if (!File.Exists(pointsStorageFile))
            {
                return null;
            }
            try
            {
                return ObjectSerializer<ReferenceTrackedData[]>.DeserializeFromFile(pointsStorageFile, false);
            }
            catch (Exception e)
            {
                string details = PresenterStrings.ResourceManager.GetString("loadStereoCalibPointLocationsFailed", CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterStrings.loadStereoCalibPointLocationsFailed, details, e);
                return null;
            }
        }

        private void UpdateTemplateSize()
        {
            // Every view gets the same size: the scene's detached stereo template size if present,
            // else the between-stereo correlation template from the computation settings.
            foreach (var view in Views)
            {
                view.SetTemplateSize(SceneStorage.DetachedParameters?.TemplateSizeStereo
                                     ?? _computationSettings.CorrelationParameters.BetweenStereoCorrelationTemplate);
            }
        }

        private void RefDataAggregator_DataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            // Any reference-data change redraws the markers in both views and reapplies the
            // template size.
            foreach (var view in Views)
            {
                view.UpdateMarkers();
            }
            UpdateTemplateSize();
        }

        private void ComputationSettings_PropertyChanged(object sender, ComputationSettingPropertyName args)
        {
            // Reacts to every computation-settings property, not only to the correlation template.
            UpdateTemplateSize();
        }

        #endregion
    }
}
