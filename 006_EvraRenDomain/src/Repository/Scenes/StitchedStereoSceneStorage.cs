using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using log4net;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.Scenes
{
    /// <summary>
    /// A scene seen by a ring or a row of cameras, each pair of neighbours forming a stereo pair; one stitched
    /// calibration holds all the cameras.
    /// </summary>
    [DataContract]
    public sealed class StitchedStereoSceneStorage : StereoSceneStorageBase
    {
        /// <summary>
        /// One logger for every instance of this class.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public StitchedStereoSceneStorage(ISceneFilePaths filePaths, int dataLength, int cameraCount, bool isFullCircle)
            : base(filePaths, dataLength, cameraCount, isFullCircle)
        {
        }

        public override CalibrationType CalibrationType => CalibrationType.StereoStitched;

        /// <summary>
        /// A stitched scene has no coordinate system of its own.
        /// </summary>
        public override bool IsCoordinateSystemInAoi(Rectangle[] aois)
        {
            // The AOIs are matched one per camera, so a different count is a caller error. With
            // matching counts the answer is always true, because there is no own coordinate system
            // that an AOI could miss.
            if (aois.Length != CameraStorages.Count)
            {
                throw new InvalidOperationException("Number of AOIs must be the same as the number of cameras.");
            }
            return true;
        }

        public override void SetCalibration(CameraCalibration[] cameraCalibrations)
        {
            if (cameraCalibrations == null)
            {
                throw new ArgumentNullException(nameof(cameraCalibrations));
            }
            // The one stitched calibration covers every camera of the ring or row, so exactly one
            // is accepted, and only of the stitched type.
            if (cameraCalibrations.Length != 1)
            {
                throw new ArgumentException("Only single camera calibration is support by StitchedStereoSceneStorage.");
            }
            if (!(cameraCalibrations[0] is StereoStitchedCameraCalibration))
            {
                throw new ArgumentException("Bad type of camera calibration.");
            }
            CameraCalibration = cameraCalibrations[0];
        }

        internal override ISceneDataComputer CreateSceneComputer(IReadOnlyList<CountedRef<CameraFrameData>> refFrameData, IReadOnlyList<RangeD> tempRanges,
            IMeasuredData measuredData, IPointFilter pointFilter, bool applyMeasurementCalibration)
        {
            // Reference data is passed one entry per camera, in camera order. The extensometer
            // calibration is passed only when the caller asks for measurement calibration, else
            // null.
            return new StitchedStereoDataComputer(CameraStorages.Select(item => item.ReferenceData).ToArray(), refFrameData, CameraCalibration.Calibration,
                measuredData, pointFilter, applyMeasurementCalibration ? ExtensometerCalibration : null, DetachedParameters, IsFullCircle);
        }

        /// <summary>
        /// Stitched views are not post-processed: no post-processor.
        /// </summary>
        internal override ISceneDataPostProcessor CreateScenePostProcessor(MeasuredData measuredData, IPointFilter pointFilter, int referenceIndex, bool applyMeasurementCalibration)
        {
            return null;
        }

        internal override void SetValuesOnDeserialized(ISceneFilePaths filePaths, Rectangle[] aois, int dataCount, int referenceIndex)
        {
            InitReferenceDataAggregator();
            CurrentAois = aois;
            // A calibration is loaded only when a file id above zero was stored. A failing load is
            // logged and leaves the calibration null, so deserialization carries on instead of
            // throwing.
            if (XmlCalibrationFileId > 0)
            {
                StereoStitchedCameraCalibration calibration = null;
                try
                {
                    calibration = new StereoStitchedCameraCalibration(XmlCalibrationFileId, filePaths, CameraStorages.Count);
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to load calibration!", ex);
                }
                CameraCalibration = calibration;
            }
            base.SetValuesOnDeserialized(filePaths, aois, dataCount, referenceIndex);
        }

        /// <summary>
        /// Nothing to lock: a stitched scene has no coordinate system.
        /// </summary>
        protected override void LockCoordinateSystemIfNeeded()
        {
        }

        /// <summary>
        /// Points pass through unchanged, as the same array.
        /// </summary>
        protected override DoublePoint[] ApplyCoordinateSystemIfNeeded(DoublePoint[] points)
        {
            return points;
        }
    }
}
