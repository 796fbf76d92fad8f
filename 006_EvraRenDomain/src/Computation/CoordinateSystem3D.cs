/*
 * Keeps a 3D coordinate system for a stereo camera pair. It stores an origin, x axis and y axis as
 * image keypoints in both cameras, turns them into 3D points and builds camera-to-world and
 * world-to-camera transforms from those points, with an optional rotation about z; Convert then
 * maps measured points through these transforms. Keypoints arrive through Set2DPoints,
 * DetectFromCalibrationGrid or DefineByPoints. Recompute3DPoints and UpdatePointsFromCorrelator
 * write the new 2D and 3D values, and ActivateCoordinateSystem derives the transforms and the
 * converted axes from them. ReconstructKeypoints uses those converted axes to re-project a rotated
 * system into both cameras. CorrelatePointsInTime returns per-frame copies, the cached per-point
 * transforms are shared under a lock, and the serialization callbacks strip the rotation before
 * writing and restore it afterwards.
 */
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;
using Sobriety.Geometry;
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Computation
{
    /// <summary>
    /// Class representing a 3D coordinate system based on the 2D correlated system, 
    /// extended by 3D modifications like reorienting, transposing, or different modelling. 
    /// The coordinate system is computed in terms of the stereo camera calibration, AOI position,
    /// and the motion being removed.
    /// </summary>
    [DataContract]
    public class CoordinateSystem3D : IDisposable
    {
        #region Private field definitions

        /// <summary>
        /// Default placement used by ReinitializePositions: 400-pixel axes with the origin at (100,
        /// 500), which puts the x end at (500, 500) and the y end at (100, 100).
        /// </summary>
        private const double SIZE_DEFAULT = 400d;
        private const double POS_DEFAULT_X = 100d;
        private const double POS_DEFAULT_Y = 500d;

        /// <summary>
        /// Handed unchanged to every StereoSequenceCorrelator this class creates; it stays null
        /// until SetDetachedParameters is called.
        /// </summary>
        private DetachedSceneParameters? _detachedParameters = null;
        /// <summary>
        /// AOI top-left corners from the last SetAoi call, which shifts the keypoints by the
        /// difference between the stored and new corners; an empty point counts as no offset in
        /// AoiOffsetApplied.
        /// </summary>
        [DataMember(Name = "LeftAoiTopLeft", EmitDefaultValue = false)]
        private Point _leftAoiTopLeft;
        [DataMember(Name = "RightAoiTopLeft", EmitDefaultValue = false)]
        private Point _rightAoiTopLeft;
        /// <summary>
        /// Needed for correlation, triangulation and projection. It is not serialized, so after
        /// deserialization it must be supplied again through SetAoi or SetStereoCameraCalibration.
        /// </summary>
        private CalibrationInfo? _stereoCameraCalibration;
        /// <summary>
        /// Long-lived correlator used by CorrelatePointsInTime across successive frames; created on
        /// the initial correlation and disposed by RemoveStereoCorrelatorIfAny.
        /// </summary>
        private StereoSequenceCorrelator? _stereoCorrelator = null;
        /// <summary>
        /// Hold the reference frames set by SetLeftReferenceFrame and SetRightReferenceFrame;
        /// Recompute3DPoints and DetectFromCalibrationGrid work on local copies taken from them.
        /// </summary>
        private ThreadSafeFrameProvider _leftFrameProvider = new();
        private ThreadSafeFrameProvider _rightFrameProvider = new();
        /// <summary>
        /// Reference matrices [
        /// 0 -> Origin, 
        /// 1 -> XAxisStart, 
        /// 2 -> XAxisEnd, 
        /// 3 -> YAxisStart, 
        /// 4 -> YAxisEnd
        /// ]
        /// </summary>
        private PerspectiveTransformMatrix?[] _xforms = new PerspectiveTransformMatrix?[5];
        /// <summary>
        /// Taken around every read, replacement and slot write of _xforms in this class.
        /// </summary>
        private object _xformLock = new object();
        /// <summary>
        /// The angle written through RotationInZAxisDeg; the setter also rebuilds the rotation
        /// matrices and keypoints.
        /// </summary>
        [DataMember(Name = "RotationInZAxisDeg", EmitDefaultValue = false)]
        private double _rotationInZAxisDeg = 0.0;

        /// <summary>
        /// With EmitDefaultValue false, these flags are written only when they are true and are
        /// otherwise left false after reading.
        /// </summary>
        [DataMember(Name = "IsEnabled", EmitDefaultValue = false)]
        private bool _isEnabled = false;
        [DataMember(Name = "IsShown", EmitDefaultValue = false)]
        private bool _isShown = false;
        [DataMember(Name = "IsMotionRemovalActive", EmitDefaultValue = false)]
        private bool _isMotionRemovalActive = false;
        [DataMember(Name = "IsFixed", EmitDefaultValue = false)]
        private bool _isFixed = false;
        #endregion

        #region Camera-world transformation matrices
        /// <summary>
        /// Convert applies camera-to-world first and then _rotationMatrix. Both defaults are built
        /// from an ExtrinsicCameraInfo with the vector (π, 0, 0) and a zero vector, and are
        /// restored on deactivation and deserialization.
        /// </summary>
        private Transformation3D _camToWorldMatrix = GetDefaultCamToWorldMatrix();
        private Transformation3D _worldToCamMatrix = GetDefaultWorldToCamMatrix();
        /// <summary>
        /// The rotation about z applied after camera-to-world in Convert; its inverse is used by
        /// ReconstructKeypoints to undo it. Both are identity while the angle is zero.
        /// </summary>
        private Transformation3D _rotationMatrix = Transformation3D.CreateIndetity();
        private Transformation3D _inverseRotationMatrix = Transformation3D.CreateIndetity();
        #endregion

        #region Constructors
        /// <summary>
        /// When the data contract serializer reads an instance, neither constructors nor field
        /// initializers run, which is why the deserialization callbacks rebuild the fields that
        /// this constructor path sets up.
        /// </summary>
        public CoordinateSystem3D()
        {
            ReinitializePositions(SIZE_DEFAULT, POS_DEFAULT_X, POS_DEFAULT_Y);
            IsDefault = true;
        }

        /// <summary>
        /// Used by CorrelatePointsInTime. It copies only the anchoring flags into fresh keypoints;
        /// the image points, 3D points and transforms are filled in later by
        /// UpdatePointsFromCorrelator and ActivateCoordinateSystem on the copy. The calibration and
        /// the long-lived correlator stay unset on the copy.
        /// </summary>
        private CoordinateSystem3D(CoordinateSystem3D src)
        {
            Keypoints = new CoordinateSystem3DKeypoints()
            {
                XAxisAnchored = src.Keypoints.XAxisAnchored,
                YAxisAnchored = src.Keypoints.YAxisAnchored
            };
        }

        /// <summary>
        /// Shared by field initialization, deactivation and deserialization, so every reset returns
        /// to the same default camera-to-world transform.
        /// </summary>
        private static Transformation3D GetDefaultCamToWorldMatrix()
        {
            return new ExtrinsicCameraInfo(
                new Vector3<double>(Math.PI, 0.0, 0.0),
                new Vector3<double>()).GetCameraToWorldMatrix();
        }

        private static Transformation3D GetDefaultWorldToCamMatrix()
        {
            return new ExtrinsicCameraInfo(
                new Vector3<double>(Math.PI, 0.0, 0.0),
                new Vector3<double>()).GetWorldToCameraMatrix();
        }

        /// <summary>
        /// Builds an L shape that is identical in both cameras: the x axis runs right by size and
        /// the y axis runs up (smaller image y) by size, and both are anchored at the origin.
        /// Clearing Origin3D makes IsValid false until the 3D points are recomputed.
        /// </summary>
        private void ReinitializePositions(double size,
            double xPosition,
            double yPosition)
        {
            var orig = new DoublePoint(xPosition, yPosition);
            var xend = new DoublePoint(xPosition + size, yPosition);
            var yend = new DoublePoint(xPosition, yPosition - size);
            Keypoints = new CoordinateSystem3DKeypoints();
            Keypoints.XAxisAnchored = Keypoints.YAxisAnchored = true;
            Keypoints.Left = new DoubleCoordinateSystem(orig,
                new DoubleLine(orig, xend),
                new DoubleLine(orig, yend));
            Keypoints.Right = new DoubleCoordinateSystem(orig,
                new DoubleLine(orig, xend),
                new DoubleLine(orig, yend));
            Origin3D = DoublePoint.Invalid;
            XAxis3D = YAxis3D = default;
        }

        #endregion

        #region DataMember callbacks, serialization support

        [OnSerializing]
        private void OnValuesSerializing(StreamingContext context)
        {
            // If any rotation is currently being applied, the stored keypoints
            // of the outer coordinate system are reverted back to their non-rotated
            // state.
            if (Math.Abs(RotationInZAxisDeg) > Double.Epsilon)
            {
                // With the inverse set to identity, ReconstructKeypoints maps the converted axes
                // back through world-to-camera alone, so the unrotated keypoints and 3D axes are
                // what gets written. ReconstructKeypoints throws if the converted axes are unset
                // and also raises PropertyChanged.
                _inverseRotationMatrix = Transformation3D.CreateIndetity();
                ReconstructKeypoints();
            }
        }

        [OnSerialized]
        private void OnValuesSerialized(StreamingContext context)
        {
            // If any rotation is currently being applied, the original keypoints of the 
            // outer coordinate system are re-rotated back to their rotated states.
            if (Math.Abs(RotationInZAxisDeg) > Double.Epsilon)
            {
                // Rebuilds both matrices from the stored angle so that the reconstruction
                // re-derives the rotated keypoints the instance had before serializing.
                UpdateRotationMatrix();
                ReconstructKeypoints();
            }
        }

        [OnDeserializing]
        private void OnValuesDeserializing(StreamingContext context)
        {
            // We cannot readily restore all rotations here, because the point coordinates
            // are still not available by this point.
            _camToWorldMatrix = GetDefaultCamToWorldMatrix();
            _worldToCamMatrix = GetDefaultWorldToCamMatrix();
            _rotationMatrix = Transformation3D.CreateIndetity();
            _inverseRotationMatrix = Transformation3D.CreateIndetity();
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Here we reapply the rotations using the now-available values.
            if (IsEnabled)
            {
                // The rotation matrix is still identity here (set in OnValuesDeserializing), so
                // the rotation guard in ActivateCoordinateSystem passes even when a nonzero angle
                // was read. Activation returns early, leaving IsActive false, if the 3D points are
                // invalid or custom points define the system.
                ActivateCoordinateSystem();
            }

            // Apply single-axis rotation after the model activation, allows for
            // serialization callback to work properly.
            if (Math.Abs(RotationInZAxisDeg) > Double.Epsilon)
            {
                // Only the matrices are rebuilt here; unlike the property setter, the keypoints
                // read from the stream are not reconstructed.
                UpdateRotationMatrix();
            }

            // In case the serialized output was invalid, apply the default values.
            if (Keypoints == null)
            {
                ReinitializePositions(SIZE_DEFAULT, POS_DEFAULT_X, POS_DEFAULT_Y);
                IsDefault = true;
            }

            // Field initializers did not run during deserialization, so the non-serialized frame
            // providers, transform cache and lock are created here. Reference frames and the
            // calibration must be set again before recomputing.
            _leftFrameProvider = new ThreadSafeFrameProvider();
            _rightFrameProvider = new ThreadSafeFrameProvider();
            _xforms = new PerspectiveTransformMatrix?[5];
            _xformLock = new object();
        }
        #endregion

        #region Public commands and properties

        /// <summary>
        /// Gets/sets the angle (in degrees) by which the coordinate system is rotated about its z-axis.
        /// A non-zero rotation fixes the coordinate system and turns the motion removal off.
        /// </summary>
        public double RotationInZAxisDeg
        {
            get => _rotationInZAxisDeg;
            set
            {
                // Changes below Double.Epsilon are ignored. Because of this, the resets to zero in
                // DeactivateCoordinateSystem, IsFixed and IsMotionRemovalActive do nothing when no
                // rotation is set.
                if (Math.Abs(_rotationInZAxisDeg - value) < Double.Epsilon)
                {
                    return;
                }
                _rotationInZAxisDeg = value;
                // The matrices are updated before the keypoints are reconstructed.
                // ReconstructKeypoints applies the new inverse rotation to the converted axes, so
                // Convert, which applies the forward rotation, still maps the new 3D axes onto the
                // same converted axes. ReconstructKeypoints throws if the converted axes are
                // unset.
                UpdateRotationMatrix();
                ReconstructKeypoints();
                if (Math.Abs(_rotationInZAxisDeg) > Double.Epsilon)
                {
                    // Rotation, active motion removal and an unfixed system exclude each other:
                    // enabling motion removal or unfixing resets the angle to zero.
                    IsFixed = true;
                    IsMotionRemovalActive = false;
                }
            }
        }

        /// <summary>
        /// Set by the constructor, by the deserialization fallback and by SetAoi on a disabled
        /// system; cleared only by RescaleToFrameAndReset.
        /// </summary>
        public bool IsDefault { get; private set; }

        /// <summary>
        /// Gets/sets whether the coordinate system should be applied to the scene.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value)
                {
                    return;
                }
                _isEnabled = value;
                // Enabling also shows the system by writing the backing field directly, so no
                // IsShown event is raised; disabling leaves visibility as it is.
                if (value)
                {
                    _isShown = true;
                }
                PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.IsEnabled);
            }
        }

        /// <summary>
        /// Gets/sets whether the coordinate system is shown.
        /// </summary>
        public bool IsShown
        {
            get => _isShown;
            set
            {
                if (_isShown == value)
                {
                    return;
                }
                _isShown = value;
                PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.IsShown);
            }
        }

        /// <summary>
        /// Gets/sets whether the rigid motion removal is to be performed.
        /// </summary>
        public bool IsMotionRemovalActive
        {
            // Reads true only when the system is also enabled, while the setter compares against
            // the stored flag alone. Setting true on a disabled system therefore stores the flag
            // and raises the event, but reads back false until the system is enabled.
            get => _isEnabled && _isMotionRemovalActive;
            set
            {
                if (_isMotionRemovalActive == value)
                {
                    return;
                }
                _isMotionRemovalActive = value;
                if (value)
                {
                    // Switching motion removal on clears any rotation, which rebuilds the
                    // keypoints if the angle was nonzero.
                    RotationInZAxisDeg = 0.0;
                }
                PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.IsMotionRemovalActive);
            }
        }

        /// <summary>
        /// Gets/sets whether the coordinate system gets adjusted by the motion removal algorithm,
        /// or whether it stays fixed with respect to the AOI.
        /// </summary>
        public bool IsFixed
        {
            get => _isFixed;
            set
            {
                if (_isFixed == value)
                {
                    return;
                }
                _isFixed = value;
                if (!value)
                {
                    // Unfixing clears the rotation, so a rotated system is always fixed.
                    RotationInZAxisDeg = 0.0;
                }
                PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.IsFixed);
            }
        }

        /// <summary>
        /// Gets whether the coordinate system has been activated.
        /// </summary>
        public bool IsActive { get; private set; }

        private bool IsValid
        {
            get
            {
                // Covers only the 3D values; the image keypoints can be set while this is false,
                // as after ReinitializePositions.
                return Origin3D.IsValid && XAxis3D.IsValid && YAxis3D.IsValid;
            }
        }

        /// <summary>
        /// Gets the in-camera keypoints required to compute precise 3D values.
        /// </summary>
        [DataMember]
        public CoordinateSystem3DKeypoints Keypoints { get; private set; }

        /// <summary>
        /// Gets the 3D coordinates (measured in the Measurement Space) of the origin of the coordinate system.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoublePoint Origin3D { get; private set; }

        /// <summary>
        /// Gets the 3D coordinates (measured in the Measurement Space) of the x-Axis of the coordinate system.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoubleLine XAxis3D { get; private set; }

        /// <summary>
        /// Gets the 3D coordinates (measured in the Measurement Space) of the y-Axis of the coordinate system.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoubleLine YAxis3D { get; private set; }

        /// <summary>
        /// Gets the transposed (motion-removed) 3D coordinates (measured in rigidly transformed World coordinates) of the x-Axis of the coordinate system.
        /// </summary>
        public DoubleLine XAxis3DConverted { get; private set; }

        /// <summary>
        /// Gets the transposed (motion-removed) 3D coordinates (measured in rigidly transformed World coordinates) of the y-Axis of the coordinate system.
        /// </summary>
        public DoubleLine YAxis3DConverted { get; private set; }

        /// <summary>
        /// Gets whether any AOI offset has been recorded on this instance.
        /// </summary>
        public bool AoiOffsetApplied => !_leftAoiTopLeft.IsEmpty ||
            !_rightAoiTopLeft.IsEmpty;

        /// <summary>
        /// Gets the ID of the coordinate system in the CSV coordinate file.
        /// </summary>
        [DataMember]
        public int CsvCoordinateFileId { get; set; }
        #endregion

        #region Custom point support
        /// <summary>
        /// When true, the world transforms come from point correspondences instead of the
        /// triangulated axes. ActivateCoordinateSystem then returns early, and
        /// CorrelatePointsInTime throws.
        /// </summary>
        public bool IsDefinedByCustomPoints => CustomPoints != null;

        /// <summary>
        /// Serialized, but the points are turned into transforms only by ApplyCustomPointsIfAny,
        /// which DefineByPoints and SetStereoCameraCalibration call.
        /// </summary>
        [DataMember]
        public CoordinateSystem3DCustomPoints? CustomPoints { get; private set; }

        /// <summary>
        /// Pixel positions of the world origin, projected into the left and right cameras by
        /// ApplyCustomPointsIfAny.
        /// </summary>
        public DoublePoint CustomOriginLeft { get; private set; }

        public DoublePoint CustomOriginRight { get; private set; }
        #endregion

        #region Public routines

        /// <summary>
        /// A disabled system always passes; otherwise the check goes to whichever point set
        /// currently defines the system.
        /// </summary>
        internal bool ArePointsInAois(Rectangle leftAoi, Rectangle rightAoi) =>
            !IsEnabled || (IsDefinedByCustomPoints ?
                CustomPoints!.ArePointsInAois(leftAoi, rightAoi) :
                Keypoints.ArePointsInAois(leftAoi, rightAoi));
        #endregion

        #region Internal Update Layer

        /// <summary>
        /// Only correlators created after this call receive the value; an existing
        /// _stereoCorrelator keeps the parameters it was built with.
        /// </summary>
        internal void SetDetachedParameters(DetachedSceneParameters? value)
        {
            _detachedParameters = value;
        }

        internal void SetAoi(Point leftTopLeft, Point rightTopLeft, CalibrationInfo aoiCalibration)
        {
            // The offset is the old corner minus the new one. Example: an old left corner (0, 0)
            // and a new one (50, 20) give dL = (−50, −20), which is passed to ApplyOffset for the
            // left keypoints. On the first call the stored corner is empty, so the offset is the
            // negated new corner.
            var dL = new DoublePoint(_leftAoiTopLeft.X - leftTopLeft.X, _leftAoiTopLeft.Y - leftTopLeft.Y);
            var dR = new DoublePoint(_rightAoiTopLeft.X - rightTopLeft.X, _rightAoiTopLeft.Y - rightTopLeft.Y);
            Keypoints.ApplyOffset(dL, dR);
            _leftAoiTopLeft = leftTopLeft;
            _rightAoiTopLeft = rightTopLeft;
            // The calibration is replaced directly, without the custom-point and recompute steps
            // that SetStereoCameraCalibration performs.
            _stereoCameraCalibration = aoiCalibration;
            if (!IsEnabled)
            {
                // A disabled system is reset to the default placement after the offset, so only
                // enabled systems keep their shifted keypoints.
                ReinitializePositions(SIZE_DEFAULT, POS_DEFAULT_X, POS_DEFAULT_Y);
                IsDefault = true;
            }

            PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.Aoi);
        }

        internal void SetLeftReferenceFrame(CountedRef<CameraFrameData>? frame)
        {
            _leftFrameProvider.SetFrame(frame);
            // The cached per-point transforms came from correlation against the previous frames,
            // so they are dropped whenever a reference frame changes.
            InvalidateXforms();
        }

        internal void SetRightReferenceFrame(CountedRef<CameraFrameData>? frame)
        {
            _rightFrameProvider.SetFrame(frame);
            InvalidateXforms();
        }

        /// <summary>
        /// Passing the current calibration again does nothing. When replacing an earlier
        /// calibration, all five points are recomputed using the right keypoints as estimates. On
        /// the first calibration only a stored rotation is reapplied to the keypoints. Custom
        /// points are re-evaluated in both cases.
        /// </summary>
        internal void SetStereoCameraCalibration(CalibrationInfo calibration)
        {
            if (_stereoCameraCalibration == calibration)
            {
                return;
            }
            bool wasCalibratedBefore = _stereoCameraCalibration != null;
            _stereoCameraCalibration = calibration;
            ApplyCustomPointsIfAny();
            if (wasCalibratedBefore)
            {
                // triggers PropertyChanged
                Recompute3DPoints(PointTypes.All, true);
            }
            else
            if (Math.Abs(RotationInZAxisDeg) > Double.Epsilon)
            {
                // triggers PropertyChanged
                ReconstructKeypoints();
            }
        }

        internal void InvalidateXforms()
        {
            lock (_xformLock)
            {
                // Replaces the array instead of clearing it in place, so an array that
                // Recompute3DPoints already took under the lock is not changed under it.
                _xforms = new PerspectiveTransformMatrix?[5];
            }
        }

        /// <summary>
        /// The arrays are parallel: each name has a millimetre point and its left and right pixel
        /// positions. The calibration must already be set. Only the left pixel points and the first
        /// camera enter the pose computation here. Deactivating first resets the rotation and
        /// default transforms before the custom extrinsics are stored.
        /// </summary>
        internal void DefineByPoints(
            string[] names,
            DoublePoint[] pointsMm,
            DoublePoint[] leftPointsPx,
            DoublePoint[] rightPointsPx)
        {
            CustomPoints = new CoordinateSystem3DCustomPoints(names, pointsMm, leftPointsPx, rightPointsPx);
            DeactivateCoordinateSystem();
            ApplyCustomPointsIfAny();
            var extrinsics = Tools.ComputeExtrinsicsFromPointCorrespondences(
                pointsMm.ToArrayOfPoint3F(),
                leftPointsPx.ToArrayOfPoint2F(),
                _stereoCameraCalibration!.Cameras[0]);
            _camToWorldMatrix = extrinsics.GetCameraToWorldMatrix();
            _worldToCamMatrix = extrinsics.GetWorldToCameraMatrix();
            // If the system was already enabled, the IsEnabled setter raises nothing, so the event
            // is raised by hand to announce the new definition.
            bool isEnabled = IsEnabled;
            IsEnabled = true;
            IsMotionRemovalActive = false;
            IsShown = true;
            if (isEnabled)
            {
                PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.IsEnabled);
            }
        }

        /// <summary>
        /// Returns to axis-defined mode. When enabled, the transforms are rebuilt from the
        /// triangulated axes and IsEnabled is raised again to signal the change.
        /// </summary>
        internal void ClearCustomPoints()
        {
            CustomPoints = null;
            if (IsEnabled)
            {
                ActivateCoordinateSystem();
                PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.IsEnabled);
            }
        }

        private void ApplyCustomPointsIfAny()
        {
            if (CustomPoints == null)
            {
                return;
            }
            // Pose of the world frame solved from the millimetre-to-pixel correspondences of the
            // first camera.
            var extrinsics = Tools.ComputeExtrinsicsFromPointCorrespondences(
                CustomPoints.PointsMm.ToArrayOfPoint3F(),
                CustomPoints.LeftPointsPx.ToArrayOfPoint2F(),
                _stereoCameraCalibration!.Cameras[0]);
            _camToWorldMatrix = extrinsics.GetCameraToWorldMatrix();
            _worldToCamMatrix = extrinsics.GetWorldToCameraMatrix();
            // World-to-camera applied to the world origin gives its position in camera
            // coordinates, which is then projected into camera index 0 (left) and index 1 (right).
            var worldOrigin = extrinsics.GetWorldToCameraMatrix() * new Point3<double>(0.0, 0.0, 0.0);
            var pointMapper = PointMapper.Create3D(
                _stereoCameraCalibration.Cameras,
                0.0);
            Point2<float> leftPointPx = pointMapper.ProjectPoint(worldOrigin, 0);
            CustomOriginLeft = new DoublePoint(leftPointPx);
            Point2<float> rightPointPx = pointMapper.ProjectPoint(worldOrigin, 1);
            CustomOriginRight = new DoublePoint(rightPointPx);
        }
        #endregion

        #region Public interface

        public void RescaleToFrameAndReset(int frameWidth, int frameHeight)
        {
            // The integer divisions truncate before the result becomes a double. Example: a
            // 1920×1080 frame gives minSize 1080, size 360, xPosition 90 and yPosition 990, so the
            // origin is at (90, 990), the x end at (450, 990) and the y end at (90, 630). A
            // minSize of 1000 gives size 333 and xPosition 83.
            int minSize = Math.Min(frameWidth, frameHeight);
            double size = minSize / 3;
            double xPosition = minSize / 12;
            var yPosition = frameHeight - xPosition;
            ReinitializePositions(size, xPosition, yPosition);
            IsDefault = false;
            PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.PointCoordinates);
        }

        public void Set2DPoints(
            bool cameraIsLeft,
            DoublePoint origin,
            DoubleLine xAxis,
            DoubleLine yAxis,
            bool xAxisAnchored,
            bool yAxisAnchored)
        {
            // The new points are compared with the stored ones for the edited camera to build a
            // mask of moved points, and only those are re-correlated. Example: moving only the
            // left x end gives mask XAxisEnd (0x04).
            var coordinateSystem = cameraIsLeft ? Keypoints.Left : Keypoints.Right;
            var computedPts = PointTypes.None;
            if (coordinateSystem.Origin != origin)
            {
                computedPts |= PointTypes.Origin;
            }
            if (coordinateSystem.XAxis.StartPoint != xAxis.StartPoint)
            {
                computedPts |= PointTypes.XAxisStart;
            }
            if (coordinateSystem.XAxis.EndPoint != xAxis.EndPoint)
            {
                computedPts |= PointTypes.XAxisEnd;
            }
            if (coordinateSystem.YAxis.StartPoint != yAxis.StartPoint)
            {
                computedPts |= PointTypes.YAxisStart;
            }
            if (coordinateSystem.YAxis.EndPoint != yAxis.EndPoint)
            {
                computedPts |= PointTypes.YAxisEnd;
            }
            var coordinateSys = new DoubleCoordinateSystem(origin, xAxis, yAxis);
            if (cameraIsLeft)
            {
                Keypoints.Left = coordinateSys;
            }
            else
            {
                Keypoints.Right = coordinateSys;
            }
            // The anchoring flags are stored before the recompute because RetrieveLeftPoints and
            // UpdatePointsFromCorrelator both depend on them.
            Keypoints.XAxisAnchored = xAxisAnchored;
            Keypoints.YAxisAnchored = yAxisAnchored;
            // An edit in the right camera uses the right keypoints as estimates; an edit in the
            // left camera uses the cached transforms. The recompute still runs when the mask is
            // None.
            Recompute3DPoints(computedPts, !cameraIsLeft);
        }

        private void Recompute3DPoints(PointTypes computedPts, bool useRightPointsAsEstimates)
        {
            using var leftRefFrame = _leftFrameProvider.GetLocalFrameCopy();
            using var rightRefFrame = _rightFrameProvider.GetLocalFrameCopy();
            // Without both reference frames and a calibration the method returns quietly, leaving
            // the 3D points unchanged and raising no event.
            if (leftRefFrame == null ||
                rightRefFrame == null ||
                _stereoCameraCalibration == null)
            {
                return;
            }
            var retrievedLeftPts = RetrieveLeftPoints(computedPts);
            PerspectiveTransformMatrix?[] retrievedRefXforms;
            lock (_xformLock)
            {
                retrievedRefXforms = useRightPointsAsEstimates ?
                    RetrieveRightEstimates() :
                    _xforms;
            }
            // Left points that are not selected, or are anchored starts, are Invalid. Filtering
            // both arrays by the same indices keeps point i paired with transform i. Example: mask
            // XAxisEnd gives [Inv, Inv, xEnd, Inv, Inv] and the cache slot 2.
            var validRetrievedXforms = retrievedRefXforms
                .Where((item, i) => retrievedLeftPts[i].IsValid)
                .ToArray();
            using (var stereoCorrelator = new StereoSequenceCorrelator(
                    retrievedLeftPts.Where(item => item.IsValid).ToArray(),
                    validRetrievedXforms,
                    leftRefFrame,
                    rightRefFrame,
                    _stereoCameraCalibration,
                    _detachedParameters))
            {
                // A short-lived correlator with updateXforms true, so the cache keeps the new
                // reference transforms. UpdatePointsFromCorrelator walks the point types in the
                // same order to map results back.
                UpdatePointsFromCorrelator(stereoCorrelator, computedPts, true);
            }
            // Reactivation clears any z rotation without rebuilding the keypoints and derives the
            // transforms from the new 3D points.
            ActivateCoordinateSystem();
            PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.PointCoordinates);
        }

        /// <summary>
        /// Tracks the keypoints into a new frame pair and returns a separate system for that frame;
        /// this instance's points stay unchanged, and the caller owns and disposes the result. The
        /// first call must be an initial correlation, because later calls reuse _stereoCorrelator.
        /// </summary>
        internal CoordinateSystem3D CorrelatePointsInTime(
            bool initialCorrelation,
            CountedRef<CameraFrameData> leftFrame,
            CountedRef<CameraFrameData> rightFrame)
        {
            if (IsDefinedByCustomPoints)
            {
                throw new InvalidOperationException(
                    "Workflow error - it is not allowed to correlate 3D coordinate system defined by custom points!");
            }

            var retVal = new CoordinateSystem3D(this);
            try
            {
                if (initialCorrelation)
                {
                    var retrievedLeftPts = RetrieveLeftPoints(PointTypes.All);
                    // The right estimates are filtered by left validity so that they stay paired
                    // with the left points passed to the correlator.
                    var retrievedRightEstimates = RetrieveRightEstimates()
                        .Where((item, i) => retrievedLeftPts[i].IsValid).ToArray();
                    var retrievedLeftEstimates = retrievedLeftPts.Where(item => item.IsValid).ToArray();
                    // Any earlier long-lived correlator is disposed before it is replaced.
                    RemoveStereoCorrelatorIfAny();
                    _stereoCorrelator = new StereoSequenceCorrelator(
                        retrievedLeftEstimates,
                        retrievedRightEstimates,
                        leftFrame,
                        rightFrame,
                        _stereoCameraCalibration!,
                        _detachedParameters);
                }
                else
                {
                    // Feeds the next frame pair, left then right, to the correlator built on the
                    // initial call.
                    _stereoCorrelator!.Correlate([leftFrame, rightFrame]);
                }

                // updateXforms is false, so the copy's transform cache is not written; its results
                // stand alone for this frame.
                retVal.UpdatePointsFromCorrelator(_stereoCorrelator, PointTypes.All, false);
                retVal.ActivateCoordinateSystem();
                return retVal;
            }
            catch
            {
                // On failure the copy is disposed before rethrowing; by then _stereoCorrelator may
                // already have been replaced or advanced.
                retVal.Dispose();
                throw;
            }
        }

        internal void CancelAsync()
        {
            // Reaches only the long-lived correlator; the short-lived one inside Recompute3DPoints
            // is not cancelled here. Does nothing when none exists.
            _stereoCorrelator?.CancelAsync();
        }

        public void ActivateCoordinateSystem()
        {
            if (IsActive)
            {
                // The rotation is cleared without rebuilding the keypoints, so freshly computed
                // 3D points are not replaced by ones derived from the old converted axes.
                _rotationInZAxisDeg = 0.0;
                UpdateRotationMatrix();
                DeactivateCoordinateSystem();
            }
            if (!IsValid || IsDefinedByCustomPoints)
            {
                return;
            }
            // The world axes are derived from XAxis3D and YAxis3D, and rotated keypoints would
            // fold the rotation into them a second time. The rotation is cleared first, above
            // or by the RotationInZAxisDeg setter.
            if (_rotationMatrix != Transformation3D.CreateIndetity())
            {
                throw new InvalidOperationException(
                    "Cannot activate the coordinate system while it is rotated!");
            }
            // The world frame is built from Origin3D and the x and y axis directions (end minus
            // start).
            var extrinsics = Tools.ComputeExtrinsicsFromExplicitWorldSpace(
                Origin3D.ToPoint3F(),
                (XAxis3D.EndPoint - XAxis3D.StartPoint).ToVector3(),
                (YAxis3D.EndPoint - YAxis3D.StartPoint).ToVector3());

            _camToWorldMatrix = extrinsics.GetCameraToWorldMatrix();
            _worldToCamMatrix = extrinsics.GetWorldToCameraMatrix();

            var pts = new DoublePoint[] { Origin3D, XAxis3D.StartPoint, XAxis3D.EndPoint, YAxis3D.StartPoint, YAxis3D.EndPoint };
            // Convert uses _rotationMatrix, which is identity at this point. The stored converted
            // axes are the reference that ReconstructKeypoints later rotates; the converted origin
            // is not kept.
            var convertedPts = Convert(pts);

            XAxis3DConverted = new DoubleLine(convertedPts[1], convertedPts[2]);
            YAxis3DConverted = new DoubleLine(convertedPts[3], convertedPts[4]);
            IsActive = true;
        }

        public void DeactivateCoordinateSystem()
        {
            // The rotation is cleared through the setter first, while the converted axes still
            // exist, because ReconstructKeypoints needs them. Only after that are the axes reset
            // and the default transforms restored.
            RotationInZAxisDeg = 0.0;
            _camToWorldMatrix = GetDefaultCamToWorldMatrix();
            _worldToCamMatrix = GetDefaultWorldToCamMatrix();
            XAxis3DConverted = default;
            YAxis3DConverted = default;
            IsActive = false;
        }

        /// <summary>
        /// Performs a blind detection on the entire 2-frame sequence.
        /// </summary>
        /// <returns>True, if the detection succeeded.</returns>
        public bool DetectFromCalibrationGrid()
        {
            using var leftRefFrame = _leftFrameProvider.GetLocalFrameCopy();
            using var rightRefFrame = _rightFrameProvider.GetLocalFrameCopy();
            if (leftRefFrame == null ||
                rightRefFrame == null ||
                _stereoCameraCalibration == null)
            {
                return false;
            }
            // One adjuster is used for both frames. Indices and coordinates are read from the left
            // frame before FromImage is called for the right frame, and then read again.
            var adjuster = new PerspectiveAdjuster();
            if (!adjuster.FromImage(leftRefFrame.Value))
            {
                return false;
            }
            var originIdx = adjuster.GetOriginIndex();
            var xAxisIdx = adjuster.GetXAxisIndex();
            var yAxisIdx = adjuster.GetYAxisIndex();
            // An index of −1 from any getter ends detection with false.
            if (originIdx == -1 ||
                xAxisIdx == -1 ||
                yAxisIdx == -1)
            {
                return false;
            }
            var leftPts = new DoublePoint[]
            {
                adjuster.PointCoordinatesPx[originIdx],
                adjuster.PointCoordinatesPx[xAxisIdx],
                adjuster.PointCoordinatesPx[yAxisIdx],
            };
            if (!adjuster.FromImage(rightRefFrame.Value))
            {
                return false;
            }
            originIdx = adjuster.GetOriginIndex();
            xAxisIdx = adjuster.GetXAxisIndex();
            yAxisIdx = adjuster.GetYAxisIndex();
            if (originIdx == -1 ||
                xAxisIdx == -1 ||
                yAxisIdx == -1)
            {
                return false;
            }
            var rightPts = new DoublePoint[]
            {
                adjuster.PointCoordinatesPx[originIdx],
                adjuster.PointCoordinatesPx[xAxisIdx],
                adjuster.PointCoordinatesPx[yAxisIdx],
            };
            // Keypoints are written only after both frames succeed, so a false return leaves the
            // system as it was. Both axes start at the origin, hence the anchoring.
            Keypoints.XAxisAnchored = Keypoints.YAxisAnchored = true;
            Keypoints.Left = new DoubleCoordinateSystem(
                    leftPts[0],
                    new DoubleLine(leftPts[0], leftPts[1]),
                    new DoubleLine(leftPts[0], leftPts[2]));
            Keypoints.Right = new DoubleCoordinateSystem(
                    rightPts[0],
                    new DoubleLine(rightPts[0], rightPts[1]),
                    new DoubleLine(rightPts[0], rightPts[2]));
            var stereoTriang = new StereoTriangulator(_stereoCameraCalibration);
            // The three point pairs are triangulated directly instead of correlated; results come
            // back in the same order: origin, x end, y end.
            var results = stereoTriang.Triangulate([leftPts, rightPts]);
            Origin3D = results[0];
            XAxis3D = new DoubleLine(results[0], results[1]);
            YAxis3D = new DoubleLine(results[0], results[2]);
            // After activation the system is fixed and motion removal is switched off.
            ActivateCoordinateSystem();
            IsFixed = true;
            IsMotionRemovalActive = false;
            PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.PointCoordinates);
            return true;
        }

        /// <summary>
        /// Always returns five entries in the slot order of _xforms: origin, x start, x end, y
        /// start, y end. Unselected points and anchored start points are Invalid, because anchored
        /// starts follow the origin.
        /// </summary>
        private DoublePoint[] RetrieveLeftPoints(PointTypes retrievedPts)
        {
            return new DoublePoint[]
            {
                (retrievedPts & PointTypes.Origin) != 0 ?
                    Keypoints.Left.Origin :
                    DoublePoint.Invalid,
                (retrievedPts & PointTypes.XAxisStart) != 0 && !Keypoints.XAxisAnchored ?
                    Keypoints.Left.XAxis.StartPoint :
                    DoublePoint.Invalid,
                (retrievedPts & PointTypes.XAxisEnd) != 0 ?
                    Keypoints.Left.XAxis.EndPoint :
                    DoublePoint.Invalid,
                (retrievedPts & PointTypes.YAxisStart) != 0 && !Keypoints.YAxisAnchored ?
                    Keypoints.Left.YAxis.StartPoint :
                    DoublePoint.Invalid,
                (retrievedPts & PointTypes.YAxisEnd) != 0 ?
                    Keypoints.Left.YAxis.EndPoint :
                    DoublePoint.Invalid
            };
        }

        /// <summary>
        /// For each of the five slots, a pure translation from the left keypoint to the right one
        /// serves as the initial right-image estimate. Example: left origin (100, 500) and right
        /// (80, 505) give a translation of (−20, 5). Callers filter the result by left validity.
        /// </summary>
        private PerspectiveTransformMatrix?[] RetrieveRightEstimates()
        {
            return new PerspectiveTransformMatrix?[]
            {
                PerspectiveTransformMatrix.CreateTranslation(Keypoints.Left.Origin, Keypoints.Right.Origin),
                PerspectiveTransformMatrix.CreateTranslation(Keypoints.Left.XAxis.StartPoint, Keypoints.Right.XAxis.StartPoint),
                PerspectiveTransformMatrix.CreateTranslation(Keypoints.Left.XAxis.EndPoint, Keypoints.Right.XAxis.EndPoint),
                PerspectiveTransformMatrix.CreateTranslation(Keypoints.Left.YAxis.StartPoint, Keypoints.Right.YAxis.StartPoint),
                PerspectiveTransformMatrix.CreateTranslation(Keypoints.Left.YAxis.EndPoint, Keypoints.Right.YAxis.EndPoint)
            };
        }

        /// <summary>
        /// The results index advances only for the types that RetrieveLeftPoints included, so the
        /// correlator's outputs map back to the right slots. Image points replace the keypoints
        /// only where valid (index 0 is left, 1 is right), while 3D points are always overwritten.
        /// Edits go to locals that are stored back at the end.
        /// </summary>
        private void UpdatePointsFromCorrelator(
            StereoSequenceCorrelator stereoCorrelator, 
            PointTypes updatedPts,
            bool updateXforms)
        {
            int index = 0;
            DoubleCoordinateSystem leftCoord = Keypoints.Left, rightCoord = Keypoints.Right;
            if ((updatedPts & PointTypes.Origin) != 0)
            {
                if (stereoCorrelator.ComputedImagePoints[0][index].IsValid)
                {
                    leftCoord.Origin = stereoCorrelator.ComputedImagePoints[0][index];
                }
                if (stereoCorrelator.ComputedImagePoints[1][index].IsValid)
                {
                    rightCoord.Origin = stereoCorrelator.ComputedImagePoints[1][index];
                }
                // Origin3D is overwritten even when the correlator marks the origin image points
                // invalid.
                Origin3D = stereoCorrelator.ComputedPoints[index];
                lock (_xformLock)
                {
                    if (updateXforms && stereoCorrelator.ReferenceTransformations[index] != null)
                    {
                        _xforms[0] = stereoCorrelator.ReferenceTransformations[index];
                    }
                }
                // According to previous specifications, if x-axis or y-axis was anchored, it moved along.
                // Their respective points are recomputed. 
                if (Keypoints.XAxisAnchored)
                {
                    leftCoord.XAxis = new DoubleLine(leftCoord.Origin, leftCoord.XAxis.EndPoint);
                    rightCoord.XAxis = new DoubleLine(rightCoord.Origin, rightCoord.XAxis.EndPoint);
                    XAxis3D = new DoubleLine(Origin3D, XAxis3D.EndPoint);
                    lock (_xformLock)
                    {
                        if (updateXforms && stereoCorrelator.ReferenceTransformations[index] != null)
                        {
                            _xforms[1] = stereoCorrelator.ReferenceTransformations[index];
                        }
                    }
                }
                if (Keypoints.YAxisAnchored)
                {
                    leftCoord.YAxis = new DoubleLine(leftCoord.Origin, leftCoord.YAxis.EndPoint);
                    rightCoord.YAxis = new DoubleLine(rightCoord.Origin, rightCoord.YAxis.EndPoint);
                    YAxis3D = new DoubleLine(Origin3D, YAxis3D.EndPoint);
                    lock (_xformLock)
                    {
                        if (updateXforms && stereoCorrelator.ReferenceTransformations[index] != null)
                        {
                            _xforms[3] = stereoCorrelator.ReferenceTransformations[index];
                        }
                    }
                }
                ++index;
            }
            if ((updatedPts & PointTypes.XAxisStart) != 0 &&
                !Keypoints.XAxisAnchored)
            {
                if (stereoCorrelator.ComputedImagePoints[0][index].IsValid)
                {
                    leftCoord.XAxis = new DoubleLine(stereoCorrelator.ComputedImagePoints[0][index], leftCoord.XAxis.EndPoint);
                }
                if (stereoCorrelator.ComputedImagePoints[1][index].IsValid)
                {
                    rightCoord.XAxis = new DoubleLine(stereoCorrelator.ComputedImagePoints[1][index], rightCoord.XAxis.EndPoint);
                }
                // Only the start moves; the end keeps its previous 3D value until the XAxisEnd
                // branch below updates it.
                XAxis3D = new DoubleLine(stereoCorrelator.ComputedPoints[index], XAxis3D.EndPoint);
                lock (_xformLock)
                {
                    if (updateXforms && stereoCorrelator.ReferenceTransformations[index] != null)
                    {
                        _xforms[1] = stereoCorrelator.ReferenceTransformations[index];
                    }
                }
                ++index;
            }
            if ((updatedPts & PointTypes.XAxisEnd) != 0)
            {
                if (stereoCorrelator.ComputedImagePoints[0][index].IsValid)
                {
                    leftCoord.XAxis = new DoubleLine(leftCoord.XAxis.StartPoint, stereoCorrelator.ComputedImagePoints[0][index]);
                }
                if (stereoCorrelator.ComputedImagePoints[1][index].IsValid)
                {
                    rightCoord.XAxis = new DoubleLine(rightCoord.XAxis.StartPoint, stereoCorrelator.ComputedImagePoints[1][index]);
                }
                XAxis3D = new DoubleLine(XAxis3D.StartPoint, stereoCorrelator.ComputedPoints[index]);
                lock (_xformLock)
                {
                    if (updateXforms && stereoCorrelator.ReferenceTransformations[index] != null)
                    {
                        _xforms[2] = stereoCorrelator.ReferenceTransformations[index];
                    }
                }
                ++index;
            }
            if ((updatedPts & PointTypes.YAxisStart) != 0 &&
                !Keypoints.YAxisAnchored)
            {
                if (stereoCorrelator.ComputedImagePoints[0][index].IsValid)
                {
                    leftCoord.YAxis = new DoubleLine(stereoCorrelator.ComputedImagePoints[0][index], leftCoord.YAxis.EndPoint);
                }
                if (stereoCorrelator.ComputedImagePoints[1][index].IsValid)
                {
                    rightCoord.YAxis = new DoubleLine(stereoCorrelator.ComputedImagePoints[1][index], rightCoord.YAxis.EndPoint);
                }
                YAxis3D = new DoubleLine(stereoCorrelator.ComputedPoints[index], YAxis3D.EndPoint);
                lock (_xformLock)
                {
                    if (updateXforms && stereoCorrelator.ReferenceTransformations[index] != null)
                    {
                        _xforms[3] = stereoCorrelator.ReferenceTransformations[index];
                    }
                }
                ++index;
            }
            if ((updatedPts & PointTypes.YAxisEnd) != 0)
            {
                if (stereoCorrelator.ComputedImagePoints[0][index].IsValid)
                {
                    leftCoord.YAxis = new DoubleLine(leftCoord.YAxis.StartPoint, stereoCorrelator.ComputedImagePoints[0][index]);
                }
                if (stereoCorrelator.ComputedImagePoints[1][index].IsValid)
                {
                    rightCoord.YAxis = new DoubleLine(rightCoord.YAxis.StartPoint, stereoCorrelator.ComputedImagePoints[1][index]);
                }
                YAxis3D = new DoubleLine(YAxis3D.StartPoint, stereoCorrelator.ComputedPoints[index]);
                lock (_xformLock)
                {
                    if (updateXforms && stereoCorrelator.ReferenceTransformations[index] != null)
                    {
                        _xforms[4] = stereoCorrelator.ReferenceTransformations[index];
                    }
                }
            }
            Keypoints.Left = leftCoord;
            Keypoints.Right = rightCoord;
        }

        /// <summary>
        /// Updates the matrices used in the rotation in the xy plane.
        /// </summary>
        private void UpdateRotationMatrix()
        {
            if (Math.Abs(RotationInZAxisDeg) < Double.Epsilon)
            {
                _rotationMatrix = Transformation3D.CreateIndetity();
                _inverseRotationMatrix = Transformation3D.CreateIndetity();
                return;
            }
            // The angle is converted to radians, and the inverse uses the negated angle. Example:
            // 90° gives rotations of π/2 and −π/2.
            _rotationMatrix = Transformation3D.CreateRotationZ(
                UnitConverter.DegToRad(RotationInZAxisDeg));
            _inverseRotationMatrix = Transformation3D.CreateRotationZ(
                -UnitConverter.DegToRad(RotationInZAxisDeg));
        }

        private void ReconstructKeypoints()
        {
            // Requires the converted axes from an active system and a calibration. The origin
            // keypoints and Origin3D are left unchanged.
            if (!XAxis3DConverted.IsValid || !YAxis3DConverted.IsValid)
            {
                throw new InvalidOperationException(
                    "The keypoints cannot be reconstructed without their converted 3D counterparts!");
            }
            // The converted axes go back into camera space through the inverse rotation and then
            // world-to-camera. These become the new 3D axes and are projected into each camera.
            var unconvertedPts = new DoublePoint[] 
            {
                XAxis3DConverted.StartPoint,
                XAxis3DConverted.EndPoint,
                YAxis3DConverted.StartPoint,
                YAxis3DConverted.EndPoint
            }.PruneToPoint3().ToArray()
                .Select(item => _worldToCamMatrix * (_inverseRotationMatrix * item))
                .ToArray();
            XAxis3D = new DoubleLine(
                new DoublePoint(unconvertedPts[0]),
                new DoublePoint(unconvertedPts[1]));
            YAxis3D = new DoubleLine(
                new DoublePoint(unconvertedPts[2]),
                new DoublePoint(unconvertedPts[3]));
            var pointMapper = PointMapper.Create3D(
                _stereoCameraCalibration!.Cameras, 
                0.0);
            var unrotatedPts = unconvertedPts
                .Select(item => new Point2<float>[]
                {
                    pointMapper.ProjectPoint(item, 0),
                    pointMapper.ProjectPoint(item, 1)
                })
                .ToArray();
            // Entry i of unrotatedPts holds the left (index 0) and right (index 1) projections of
            // x start, x end, y start and y end in turn.
            Keypoints.Left = new DoubleCoordinateSystem(
                Keypoints.Left.Origin,
                new DoubleLine(new DoublePoint(unrotatedPts[0][0]), new DoublePoint(unrotatedPts[1][0])),
                new DoubleLine(new DoublePoint(unrotatedPts[2][0]), new DoublePoint(unrotatedPts[3][0])));
            Keypoints.Right = new DoubleCoordinateSystem(
                Keypoints.Right.Origin,
                new DoubleLine(new DoublePoint(unrotatedPts[0][1]), new DoublePoint(unrotatedPts[1][1])),
                new DoubleLine(new DoublePoint(unrotatedPts[2][1]), new DoublePoint(unrotatedPts[3][1])));
            PropertyChanged?.Invoke(this, CoordSystem3DPropertyName.PointCoordinates);
        }

        /// <summary>
        /// Maps camera-space points into the world frame: camera-to-world, then the z rotation. A
        /// disabled system converts with whatever transforms are current, and only an enabled
        /// system with invalid 3D points throws.
        /// </summary>
        public DoublePoint[] Convert(DoublePoint[] origPt)
        {
            if (IsEnabled && !IsValid)
            {
                throw new InvalidOperationException(
                    "Cannot convert any points, because the coordinate system is in an invalid state!");
            }
            // Points are pruned to 3D points and expanded back to the input length. If nothing can
            // be converted, the result is the same length with every entry Invalid.
            var orig = origPt.PruneToPoint3().ToArray();
            if (orig.Length == 0)
            {
                return origPt.Select(item => DoublePoint.Invalid).ToArray();
            }
            var converted = orig.Select(
                item => _rotationMatrix *
                    (_camToWorldMatrix * item))
                .ToArray();
            return origPt
                .ExpandFromPrunedPoint3(converted)
                .ToArray();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Releases the long-lived correlator and both frame providers.
        /// </summary>
        public void Dispose()
        {
            RemoveStereoCorrelatorIfAny();
            _leftFrameProvider.Dispose();
            _rightFrameProvider.Dispose();
        }

        private void RemoveStereoCorrelatorIfAny()
        {
            if (_stereoCorrelator != null)
            {
                _stereoCorrelator.Dispose();
                _stereoCorrelator = null;
            }
        }
        #endregion

        #region Property support

        // World space and Image space property changed support.
        public event TypeSafePropertyChangedEventHandler<CoordSystem3DPropertyName>? PropertyChanged;

        /// <summary>
        /// Bit flags in the same order as the five slots of _xforms and RetrieveLeftPoints; All is
        /// 1+2+4+8+16 = 0x1F.
        /// </summary>
        [Flags]
        private enum PointTypes
        {
            None = 0,
            Origin = 0x01,
            XAxisStart = 0x02,
            XAxisEnd = 0x04,
            YAxisStart = 0x08,
            YAxisEnd = 0x10,
            All = 0x1F
        }
        #endregion
    }
}
