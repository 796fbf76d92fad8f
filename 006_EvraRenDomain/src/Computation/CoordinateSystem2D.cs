/*
 * Maintains a two-way mapping between image pixels and millimetres. The mapping is defined by four
 * handle points in pixels (origin, X-axis end, Y-axis end and the opposite corner), paired with
 * the corners of a square of side DistanceMm in mm. Handle points are stored in absolute frame
 * coordinates and exposed relative to the current AOI. When handles, scale, AOI or calibration
 * change, UpdateComputer rebuilds the PointMapper2D from these pairs and the camera intrinsics;
 * SetFromPointPairs and the constrained handle moves go the other way, changing the mapper first
 * and regenerating the handles through UpdatePixelCoordinates. Every point, vector and distance
 * conversion goes through that mapper, and changes are announced through the typed PropertyChanged
 * event.
 */
using DigitalImageCorrelation.Calibrations;
using EvraRen.Utilities;
using Sobriety.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using System.Runtime.Serialization;

namespace EvraRen.Domain.Computation
{
    /// <summary>
    /// The DataMember names are the keys used in stored data, so renaming a field doesn't change
    /// the format, but changing a Name does.
    /// </summary>
    [DataContract]
    public class CoordinateSystem2D : IPxToMmPointConverter, IMmToPxConverter, ITypeSafePropertyChanged<CoordinateSystem2DPropertyName>, ICloneable, IDisposable
    {
        /// <summary>
        /// Side length in pixels of the default square when no positive size is set; a reset also
        /// makes it the mm distance, giving a one-to-one scale.
        /// </summary>
        public const int InitCoordSystemSize = 400;

        /// <summary>
        /// Default X position in pixels of the origin handle when no positive value is set; the Y
        /// default is the literal 500 in InitializeClassFields.
        /// </summary>
        public const int InitCoordSystemPosition = 100;

        /// <summary>
        /// The data contract serializer runs no field initializers, so data without this member
        /// leaves it false, and SetValuesOnDeserialized then shifts the stored points by the AOI
        /// location exactly once.
        /// </summary>
        [DataMember(Name = "LegacyAoiCorrected")]
        private bool _legacyAoiCorrected = true;

        [DataMember(Name = "CameraCalibrationActive")]
        private bool _cameraCalibrationActive;

        [DataMember(Name = "Status", EmitDefaultValue = false)]
        private CoordinateSystem2DStatus _status;

        /// <summary>
        /// Stored in absolute frame coordinates like the handle points; the public property
        /// subtracts the AOI offset.
        /// </summary>
        [DataMember(Name = "DefaultXPosition")]
        private int _defaultXPositionPx;

        [DataMember(Name = "DefaultYPosition")]
        private int _defaultYPositionPx;

        /// <summary>
        /// Absolute frame coordinates; Point0Px adds or removes CurrentAoi.Location, so a change of
        /// AOI moves the AOI-relative view without touching this value.
        /// </summary>
        [DataMember(Name = "Point0Px")]
        private DoublePoint _point0Px;

        [DataMember(Name = "PointXPx")]
        private DoublePoint _pointXPx;

        [DataMember(Name = "PointYPx")]
        private DoublePoint _pointYPx;

        [DataMember(Name = "PointXYPx")]
        private DoublePoint _pointXyPx;

        /// <summary>
        /// Read only from older data; OnValuesDeserialized turns it into Status.Default and clears
        /// it, so EmitDefaultValue = false keeps it out of new output.
        /// </summary>
        [DataMember(Name = "Default", EmitDefaultValue = false)]
        private bool _legacyDefault;

        /// <summary>
        /// Read only from older data; OnValuesDeserialized copies it to XmlCalibrationFileId and
        /// resets it to zero so it is no longer written.
        /// </summary>
        [DataMember(Name = "XmlDefinitionFileId", EmitDefaultValue = false)]
        private int _legacyFileId;

        private bool _distortionsMapShown;

        private bool _positionLocked;

        private bool _metrologyToolShown;

        private bool _freeEditingEnabled;

        private bool _shown;

        /// <summary>
        /// Records which caller made the last ChangeDistanceMm call; a drag change is recorded but
        /// doesn't rescale.
        /// </summary>
        private ScaleFactorDistanceChangedSource _currentScaleFactorDistanceChangedSource;

        /// <summary>
        /// Frame size used by the scalar distance conversions to place their test segment at the
        /// frame centre; SetFrameResolution sets it.
        /// </summary>
        private Size2<int> _frameResolution;

        private MonoCameraCalibration _calibration;

        public CoordinateSystem2D(bool shownByDefault)
        {
            // The constructor starts with DistanceMm at zero, so InitializeClassFields always
            // takes the reset branch here.
            InitializeClassFields();
            Shown = shownByDefault;
            // Set after the reset inside InitializeClassFields, which leaves Status at Scaled, so
            // a new instance ends in Default.
            Status = CoordinateSystem2DStatus.Default;
        }

        public CoordinateSystem2DStatus Status
        {
            get => _status;

            private set
            {
                if (_status == value)
                    return;
                _status = value;
                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.Status);
            }
        }
        public bool CameraCalibrationActive
        {
            get => _cameraCalibrationActive;
            // Either way the mapping is reset to the default one-to-one square, and turning
            // calibration off also hides the distortions map.
            set
            {
                if (_cameraCalibrationActive == value)
                    return;
                _cameraCalibrationActive = value;
                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.CameraCalibration);
                ResetToDefaultOneToOneMapping();

                if (!value)
                    DistortionsMapShown = false;
            }
        }

        public bool DistortionsMapShown
        {
            get => _distortionsMapShown;
            set
            {
                if (_distortionsMapShown == value)
                    return;
                _distortionsMapShown = value;
                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.DistortionsMapShown);
            }
        }

        public bool MetrologyToolShown
        {
            get => _metrologyToolShown;
            set
            {
                if (_metrologyToolShown == value)
                    return;
                _metrologyToolShown = value;
                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.MetrologyToolShown);
            }
        }
        [DataMember]
        public bool FreeEditingEnabled
        {
            get => _freeEditingEnabled;
            set
            {
                // Throws while locked, even if the value wouldn't change.
                if (PositionLocked)
                    throw new InvalidOperationException("Coordinate system is locked!");
                if (_freeEditingEnabled == value)
                    return;
                _freeEditingEnabled = value;
                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.FreeEditingEnabled);
            }
        }
        [DataMember]
        public bool PositionLocked
        {
            get => _positionLocked;
            // Has no equality check, so every assignment raises the event; SetFromPointPairs sets
            // it for calibrated results and a reset clears it.
            set
            {
                _positionLocked = value;
                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.PositionLocked);
            }
        }


        [DataMember]
        public bool Shown
        {
            get => _shown;
            set
            {
                if (_shown == value)
                    return;
                _shown = value;
                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.Shown);
            }
        }
        /// <summary>
        /// Mirrors the Id of the current calibration, or 0 when there is none.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        internal int XmlCalibrationFileId { get; private set; }

        [DataMember]
        public int CsvCoordinateFileId { get; set; }

        public MonoCameraCalibration CameraCalibration
        {
            get => _calibration;
            // The new calibration gets the current AOI first. Exactly one CameraCalibration
            // notification and one mapping reset follow: through the CameraCalibrationActive
            // setter when validity changes, or directly otherwise.
            internal set
            {
                if (_calibration == value)
                    return;

                _calibration = value;
                _calibration?.SetAoi(new[] {CurrentAoi});

                bool newIsValid = value != null;
                XmlCalibrationFileId = newIsValid ? value.Id : 0;

                if (CameraCalibrationActive != newIsValid)
                    CameraCalibrationActive = newIsValid;
                else
                {
                    PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.CameraCalibration);
                    ResetToDefaultOneToOneMapping();
                }
            }
        }

        [DataMember(Name = "DefaultSize")]
        public int DefaultSizePx { get; private set; }

        public int DefaultXPositionPx
        {
            // Example: stored 150 with CurrentAoi.X 50 reads as 100; the setter adds the offset
            // back.
            get => _defaultXPositionPx - CurrentAoi.X;
            private set => _defaultXPositionPx = value + CurrentAoi.X;
        }

        public int DefaultYPositionPx
        {
            get => _defaultYPositionPx - CurrentAoi.Y;
            private set => _defaultYPositionPx = value + CurrentAoi.Y;
        }
        [DataMember(Name = "DefaultOriginPosition")]
        public DoublePoint DefaultOriginPositionMm { get; private set; }
        /// <summary>
        /// With the default one-to-one reset this is 400 / 400 = 1 mm per px; the ratio is taken
        /// along the X axis only.
        /// </summary>
        public double PxToMmRatio => DistanceMm / DistancePx;

        [DataMember(EmitDefaultValue = false)] public DoublePoint OriginPositionMm { get; private set; }

        /// <summary>
        /// Each handle getter and setter converts between the stored absolute coordinates and the
        /// AOI-relative coordinates used by the mapper and callers.
        /// </summary>
        public DoublePoint Point0Px
        {
            get => _point0Px - (DoublePoint)CurrentAoi.Location;
            private set => _point0Px = value + (DoublePoint)CurrentAoi.Location;
        }

        public DoublePoint PointXPx
        {
            get => _pointXPx - (DoublePoint)CurrentAoi.Location;
            private set => _pointXPx = value + (DoublePoint)CurrentAoi.Location;
        }

        public DoublePoint PointYPx
        {
            get => _pointYPx - (DoublePoint)CurrentAoi.Location;
            private set => _pointYPx = value + (DoublePoint)CurrentAoi.Location;
        }

        public DoublePoint PointXyPx
        {
            get => _pointXyPx - (DoublePoint)CurrentAoi.Location;
            private set => _pointXyPx = value + (DoublePoint)CurrentAoi.Location;
        }

        /// <summary>
        /// Uses the first camera of the calibration, or default intrinsics when no calibration is
        /// attached; CameraCalibrationActive isn't consulted here.
        /// </summary>
        private DigitalImageCorrelation.Calibrations.IntrinsicCameraInfo Intrinsics =>
                _calibration == null
                    ? IntrinsicCameraInfo.CreateDefault()
                    : _calibration.Calibration.Cameras[0].GetIntrinsics();

        /// <summary>
        /// True when any handle differs from the position built from the default size and position.
        /// </summary>
        public bool UserDefined { get => Point0Px != DefaultPoint0Px || PointXPx != DefaultPointXPx || PointYPx != DefaultPointYPx || PointXyPx != DefaultPointXyPx; }

        public Rectangle CurrentAoi { get; private set; }

        /// <summary>
        /// Tests whether the handles form a parallelogram. A component difference that rounds to at
        /// least 1 px between opposite sides counts as perspective.
        /// </summary>
        public bool HasPerspective
        {
            get
            {
                // Example: origin (100,500), X (500,500), Y (100,100), XY (501,100) gives (400,0)
                // against (401,0); the difference is 1, so the result is true.
                DoublePoint unitedVector = PointXPx - Point0Px;
                DoublePoint opositeVector = PointXyPx - PointYPx;

                bool dX = Math.Round(Math.Abs(unitedVector.X - opositeVector.X)) >= 1;
                bool dY = Math.Round(Math.Abs(unitedVector.Y - opositeVector.Y)) >= 1;

                if (dX || dY)
                    return true;

                DoublePoint unitedVector1 = PointYPx - Point0Px;
                DoublePoint opositeVector1 = PointXyPx - PointXPx;

                bool dX1 = Math.Round(Math.Abs(unitedVector1.X - opositeVector1.X)) >= 1;
                bool dY1 = Math.Round(Math.Abs(unitedVector1.Y - opositeVector1.Y)) >= 1;

                return dX1 || dY1;
            }
        }

        /// <summary>
        /// The Y handle sits DefaultSizePx above the origin, because image y grows downward.
        /// Example defaults: origin (100,500), X (500,500), Y (100,100), XY (500,100).
        /// </summary>
        private DoublePoint DefaultPoint0Px => new DoublePoint(DefaultXPositionPx, DefaultYPositionPx);

        private DoublePoint DefaultPointXPx => new DoublePoint(DefaultXPositionPx + DefaultSizePx, DefaultYPositionPx);

        private DoublePoint DefaultPointYPx => new DoublePoint(DefaultXPositionPx, DefaultYPositionPx - DefaultSizePx);

        private DoublePoint DefaultPointXyPx => new DoublePoint(DefaultXPositionPx + DefaultSizePx,
                DefaultYPositionPx - DefaultSizePx);

        /// <summary>
        /// The mm corners are in the same order as the pixel handles (origin, X, Y, XY). The mm Y
        /// axis increases toward the upper pixel handle.
        /// </summary>
        private Point2<double>[] PointsMm => new[]
        {
            new Point2<double>(OriginPositionMm.X, OriginPositionMm.Y),
            new Point2<double>(OriginPositionMm.X + DistanceMm, OriginPositionMm.Y),
            new Point2<double>(OriginPositionMm.X, OriginPositionMm.Y + DistanceMm),
            new Point2<double>(OriginPositionMm.X + DistanceMm, OriginPositionMm.Y + DistanceMm)
        };

        /// <summary>
        /// Maps the start and end of the vector separately and subtracts, so the pixel vector
        /// reflects the mapping at that location, not only a scale.
        /// </summary>
        public DoublePoint ConvertMmToPx(DoublePoint vectorMm, DoublePoint vectorStartMm)
        {
            var s1 = ConvertMmToPx(vectorStartMm);
            var s2 = ConvertMmToPx(vectorStartMm + vectorMm);
            return s2 - s1;
        }

        #region Coordinate system converter functionalities
        public PointMapper2D PointMapper { get; private set; }
        [DataMember]
        public double DistanceMm { get; private set; }
        [DataMember]
        public double OldDistanceMm { get; set; }
        /// <summary>
        /// The scale caliper's length in mm; a change is announced, so the tools panel shows it.
        /// </summary>
        [DataMember]
        public double ScaleCaliperDistanceMm
        {
            get => _scaleCaliperDistanceMm;
            set
            {
                if (_scaleCaliperDistanceMm.Equals(value))
                    return;
                _scaleCaliperDistanceMm = value;
                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.ScaleCaliperDistanceMm);
            }
        }

        private double _scaleCaliperDistanceMm;
        [DataMember]
        public double OldScaleCaliperDistanceMm { get; set; }
        [DataMember]
        public double ScaleCaliperDistancePx { get; set; }
        [DataMember]
        public double OldScaleCaliperDistancePx { get; set; }
        public double DistancePx => PointXPx.DistanceTo(Point0Px);
        [DataMember]
        public double OldDistancePx { get; set; }
        public ScaleFactorDistanceChangedSource CurrentScaleFactorDistanceChangedSource
        {
            get => _currentScaleFactorDistanceChangedSource;
            set => _currentScaleFactorDistanceChangedSource = value;
        }
        #endregion

        #region IDistanceConverter Members

        /// <summary>
        /// Invalid input passes through as DoublePoint.Invalid rather than being mapped.
        /// </summary>
        public DoublePoint ConvertPxToMm(DoublePoint pointPx)
        {
            if (!pointPx.IsValid)
                return DoublePoint.Invalid;

            return new DoublePoint(PointMapper.MapToScene(pointPx.ToPoint2F()));
        }

        public DoublePoint ConvertMmToPx(DoublePoint pointMm)
        {
            if (!pointMm.IsValid)
                return DoublePoint.Invalid;

            return new DoublePoint(PointMapper.MapToImage(pointMm.ToPoint2()));
        }

        public DoublePoint[] ConvertPxToMm(DoublePoint[] pointsPx) => pointsPx.Select(ConvertPxToMm).ToArray();
        public DoublePoint[] ConvertMmToPx(DoublePoint[] pointsMm) => pointsMm.Select(ConvertMmToPx).ToArray();

        /// <summary>
        /// Converts a pixel length by placing a horizontal segment of that length at the frame
        /// centre, mapping both ends to mm and measuring them; under a perspective or distorted
        /// mapping the result holds for that spot only.
        /// </summary>
        public double ConvertPxToMm(double distance)
        {
            var originalPx = new DoublePoint(_frameResolution.Width / 2.0 - distance / 2, _frameResolution.Height / 2.0);
            var originalPx2 = new DoublePoint(_frameResolution.Width / 2.0 + distance / 2, _frameResolution.Height / 2.0);
            var originalMm = ConvertPxToMm(originalPx);
            var originalMm2 = ConvertPxToMm(originalPx2);
            return originalMm.DistanceTo(originalMm2);
        }

        /// <summary>
        /// Maps the frame centre to mm, builds a horizontal mm segment of the given length around
        /// it and measures its mapped ends in pixels. Example: with the one-to-one reset, 10 mm
        /// gives 10 px.
        /// </summary>
        public double ConvertMmToPx(double distance)
        {
            var originalPx = new DoublePoint(_frameResolution.Width / 2.0, _frameResolution.Height / 2.0);
            var originalMm = ConvertPxToMm(originalPx);
            var originalMm2 = new DoublePoint(originalMm.X - distance / 2, originalMm.Y);
            var originalMm3 = new DoublePoint(originalMm.X + distance / 2, originalMm.Y);
            var originalPx2 = ConvertMmToPx(originalMm2);
            var originalPx3 = ConvertMmToPx(originalMm3);
            return originalPx2.DistanceTo(originalPx3);
        }

        #endregion

        /// <summary>
        /// Runs on construction and after deserialization, and fills in only defaults that aren't
        /// positive. Stored handles with a positive scale rebuild the mapper; otherwise everything
        /// is reset.
        /// </summary>
        private void InitializeClassFields()
        {
            if (DefaultSizePx <= 0)
                DefaultSizePx = InitCoordSystemSize;
            if (DefaultXPositionPx <= 0)
                DefaultXPositionPx = InitCoordSystemPosition;
            if (DefaultYPositionPx <= 0)
                DefaultYPositionPx = 500;

            if (!Point0Px.IsValid || !PointXPx.IsValid || !PointYPx.IsValid || !PointXyPx.IsValid || DistanceMm <= 0)
            {
                ResetToDefaultOneToOneMapping();
            }
            else
            {
                UpdateComputer();
            }
        }

        /// <summary>
        /// Fills a height-by-width matrix from the current intrinsics and copies it row by row into
        /// [row, column] order. min and max are taken over all values.
        /// </summary>
        public float[,] CreateDistortionsMap(int width, int height, out double min, out double max)
        {
            Matrix<float> map = new Matrix<float>(height, width);
            Tools.CalcUndistortEuclideanMap(Intrinsics, map);
            float[,] array = new float[height, width];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    array[i, j] = map.Get(i, j);
            min = map.Data.Min();
            max = map.Data.Max();
            return array;
        }

        /// <summary>
        /// Refreshes rectangles for scaleCaliper and caliper2d based on length parameter
        /// </summary>
        public bool RefreshCaliperLineParameters(double? length, ILine line)
        {
            // Returns false without changes when the given mm length equals
            // OldScaleCaliperDistanceMm. A null length updates only the pixel length, taken from
            // the line.
            if (length != null && OldScaleCaliperDistanceMm.Equals(length))
                return false;

            if (length != null)
                ScaleCaliperDistanceMm = (double)length;

            ScaleCaliperDistancePx = line.Line.Length;
            return true;
        }

        /// <summary>
        /// Stores the caliper values and derives the axis length in mm without applying it.
        /// Example: DistancePx 400 with 50 mm over 200 px gives 400 × 50 / 200 = 100.
        /// </summary>
        public double GetNewCoordinateSystemDistance(double newScaleCaliperDistanceMm, double newScaleCaliperDistancePx)
        {
            ScaleCaliperDistancePx = newScaleCaliperDistancePx;
            ScaleCaliperDistanceMm = newScaleCaliperDistanceMm;

            double distanceMm = (DistancePx * ScaleCaliperDistanceMm) / ScaleCaliperDistancePx;

            // A zero caliper pixel length gives Infinity, or NaN if the mm length is also zero;
            // both are reported as 0.
            if (double.IsInfinity(distanceMm) || double.IsNaN(distanceMm))
                return 0;

            return distanceMm;
        }

        /// <summary>
        /// Changes coordinate system distance based on new distance in mm
        /// </summary>
        /// <param name="newDistanceMm">New distance in mm</param>
        /// <param name="source">Scale Caliper or Center Stack Dialog</param>
        public void ChangeDistanceMm(double newDistanceMm, ScaleFactorDistanceChangedSource source)
        {
            // Status becomes Manual on every call, even when the distance is ignored.
            CurrentScaleFactorDistanceChangedSource = source;
            Status = CoordinateSystem2DStatus.Manual;

            // Zero and drag changes keep the old scale. Otherwise the pixel handles stay put and
            // only the mm square is resized, so the mapper rescales around them.
            if (newDistanceMm != 0 && source != ScaleFactorDistanceChangedSource.ScaleCaliperDragChange)
            {
                DistanceMm = newDistanceMm;

                UpdateComputer();

                PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.PointCoordinates);
            }
        }

        /// <summary>
        /// The handles must be assigned before UpdateComputer, which builds the mapper from them.
        /// The reset also unlocks the position and marks the status as Scaled.
        /// </summary>
        public void ResetToDefaultOneToOneMapping()
        {
            OldDistanceMm = DefaultSizePx;
            DistanceMm = DefaultSizePx;
            OriginPositionMm = DefaultOriginPositionMm;
            Point0Px = DefaultPoint0Px;
            PointXPx = DefaultPointXPx;
            PointYPx = DefaultPointYPx;
            PointXyPx = DefaultPointXyPx;
            PositionLocked = false;
            Status = CoordinateSystem2DStatus.Scaled;
            UpdateComputer();

            PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.PointCoordinates);
        }

        /// <summary>
        /// Example for 1920×1080: n = 1080, size 360, X 90, Y 1080 − 90 = 990, so the square sits
        /// in the lower-left corner with equal margins. Integer division truncates these values.
        /// </summary>
        public void RescaleToFrameAndReset(int frameWidth, int frameHeight, double? horizontalOffset = default)
        {
            int n = Math.Min(frameWidth, frameHeight);

            DefaultSizePx = n / 3;
            DefaultXPositionPx = n / 12;
            DefaultYPositionPx = frameHeight - DefaultXPositionPx;
            // Without an offset the origin becomes DoublePoint.Invalid.
            DefaultOriginPositionMm = horizontalOffset != null ? new DoublePoint((double) horizontalOffset, 0) : DoublePoint.Invalid;

            ResetToDefaultOneToOneMapping();
        }

        /// <summary>
        /// Each handle is converted with ToPoint and tested with Rectangle.Contains, which includes
        /// the left and top edges but excludes the right and bottom ones.
        /// </summary>
        internal bool ArePointsInAoi(Rectangle aoi)
        {
            if (!aoi.Contains(Point0Px.ToPoint()))
                return false;
            if (!aoi.Contains(PointXPx.ToPoint()))
                return false;
            if (!aoi.Contains(PointYPx.ToPoint()))
                return false;
            return aoi.Contains(PointXyPx.ToPoint());
        }

        /// <summary>
        /// The calibration gets the AOI before CurrentAoi changes. The AOI-relative handles then
        /// shift, so the mapper is rebuilt before the notification.
        /// </summary>
        internal void SetAoi(Rectangle aoi)
        {
            _calibration?.SetAoi(new[] { aoi });
            CurrentAoi = aoi;
            UpdateComputer();
            PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.Aoi);
        }

        internal void SetFrameResolution(Size frameResolution)
        {
            _frameResolution = new Size2<int>(frameResolution.Width, frameResolution.Height);
        }



        /// <summary>
        /// Sets the local csrs with points in pixels AND mm
        /// </summary>
        /// <param name="origPointsPx">Points in pixels</param>
        /// <param name="pointsMm">Points in mm</param>
        /// <param name="originPositionMm">Apply an offset to the coordinate system</param>
        public bool SetFromPointPairs(DoublePoint[] origPointsPx, DoublePoint[] pointsMm, DoublePoint originPositionMm)
        {

            if (origPointsPx == null)
                throw new ArgumentNullException(nameof(origPointsPx));
            if (pointsMm == null)
                throw new ArgumentNullException(nameof(pointsMm));
            if (origPointsPx.Length != pointsMm.Length)
                throw new ArgumentException("Lengths of origPointsPx and pointsMm must match!");

            // Pairs are kept by index wherever the mm point is valid, so the pixel and mm arrays
            // stay aligned after filtering.
            DoublePoint[] originalPoints = origPointsPx.Where((item, id) => pointsMm[id].IsValid).ToArray();
            DoublePoint[] points = pointsMm.Where(item => item.IsValid).ToArray();

            if (originalPoints.Length == 0)
                throw new ArgumentException("At least one point is needed for coordinate system computation.");

            // Taken from the valid mm points before any offset. Example: (0,0), (50,0), (0,30),
            // (50,30) give min(50, 30) = 30.
            DistanceMm = Math.Min(points.Max(pt => pt.X), points.Max(pt => pt.Y));

            OriginPositionMm = originPositionMm;

            if (originPositionMm.IsValid)
                points = points.Select(item => item + originPositionMm).ToArray();

            PointMapper = PointMapper2D.Create(Intrinsics, originalPoints.ToArrayOfPoint2F(), points.ToArrayOfPoint2());


            // More than four pairs locks the position and marks it Calibrated; four or fewer leave
            // it editable as Manual.
            if (originalPoints.Length > 4)
            {
                PositionLocked = true;
                Status = CoordinateSystem2DStatus.Calibrated;
            }
            else
            {
                Status = CoordinateSystem2DStatus.Manual;
            }

            // The handles are regenerated from the mm square through the new mapper, so they match
            // the fitted mapping.
            UpdatePixelCoordinates();
            PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.PointCoordinates);
            return true;
        }
        /// <summary>
        /// Moves coordinate system point to a desired position
        /// </summary>
        /// <param name="id">Point id 0(origin), 1(x), 2(y)</param>
        /// <param name="ptPx">New location for the coordinate system point</param>
        public void MoveCoordSystemPoint(int id, DoublePoint ptPx)
        {
            // While locked every move throws, whatever the id.
            if (PositionLocked)
                throw new InvalidOperationException("Coordinate system is locked!");

            // In free editing, one handle moves by itself (ids other than 0–3 change nothing) and
            // the mapper is refit against the unchanged mm square, which can introduce
            // perspective.
            if (FreeEditingEnabled)
            {
                if (id == 0)
                    Point0Px = ptPx;
                else if (id == 1)
                    PointXPx = ptPx;
                else if (id == 2)
                    PointYPx = ptPx;
                else if (id == 3)
                    PointXyPx = ptPx;

                UpdateComputer();
            }
            else
            {
                // Otherwise the mapper is changed directly and the handles are regenerated from
                // it. Id 3 doesn't change the mapper but still regenerates the handles.
                if (OriginPositionMm.IsValid) throw new InvalidOperationException("Cannot manipulate coordinate system points one-by-one when origin offset is applied!");

                switch (id)
                {
                    case 0:
                        PointMapper.CenterToPoint(ptPx.ToPoint2F());
                        break;
                    case 1:
                        PointMapper.RotateToPoint(ptPx.ToPoint2F());
                        break;
                    case 2:
                        PointMapper.FlipToPoint(ptPx.ToPoint2F());
                        break;
                }
                // Moving the X handle also sets the scale: the distance in mm, under the already
                // rotated mapper, between the origin and the new X point.
                if (id == 1)
                {
                    var pt1 = PointMapper.MapToScene(Point0Px.ToPoint2F());
                    var pt2 = PointMapper.MapToScene(ptPx.ToPoint2F());
                    DistanceMm = (pt1 - pt2).Length;
                }

                UpdatePixelCoordinates();
            }

            // Every move that doesn't throw ends as Manual.
            Status = CoordinateSystem2DStatus.Manual;
            PropertyChanged?.Invoke(this, CoordinateSystem2DPropertyName.PointCoordinates);
        }

        /// <summary>
        /// Assigns fields directly, so no change events fire and no reset happens. The caller
        /// supplies the calibration and AOI, which aren't serialized.
        /// </summary>
        internal void SetValuesOnDeserialized(MonoCameraCalibration cameraCalibration, Rectangle aoi)
        {
            if (!_legacyAoiCorrected)
            {
                _point0Px += (DoublePoint)aoi.Location;
                _pointXPx += (DoublePoint)aoi.Location;
                _pointYPx += (DoublePoint)aoi.Location;
                _pointXyPx += (DoublePoint)aoi.Location;
                _legacyAoiCorrected = true;
            }

            CurrentAoi = aoi;
            _calibration = cameraCalibration;
            _calibration?.SetAoi(new[] { CurrentAoi });
            // Calibration stays active only if it was active in the data and a calibration is
            // actually supplied.
            _cameraCalibrationActive = _cameraCalibrationActive && cameraCalibration != null;
            XmlCalibrationFileId = _calibration != null ? _calibration.Id : 0;
            UpdateComputer();
        }

        /// <summary>
        /// Fits the mapper from the four AOI-relative handles to the mm square, using calibration
        /// intrinsics when present.
        /// </summary>
        private void UpdateComputer()
        {
            PointMapper = PointMapper2D.Create(Intrinsics, new[] {Point0Px, PointXPx, PointYPx, PointXyPx}.ToArrayOfPoint2F(),
                    PointsMm);
        }

        /// <summary>
        /// The inverse of UpdateComputer: the mm corners are mapped to pixels in the same index
        /// order to place the handles.
        /// </summary>
        private void UpdatePixelCoordinates()
        {
            var pts = PointsMm.Select(PointMapper.MapToImage).ToArray();

            Point0Px = new DoublePoint(pts[0]);
            PointXPx = new DoublePoint(pts[1]);
            PointYPx = new DoublePoint(pts[2]);
            PointXyPx = new DoublePoint(pts[3]);
        }

        public event TypeSafePropertyChangedEventHandler<CoordinateSystem2DPropertyName> PropertyChanged;

        [OnDeserializing]
        private void OnValuesDeserializing(StreamingContext context)
        {
            _cameraCalibrationActive = true; // if unspecified, camera calibration is applied by default
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // InitializeClassFields runs while CurrentAoi is still empty, so the AOI-relative
            // values equal the stored absolute ones until SetValuesOnDeserialized applies the AOI.
            InitializeClassFields();
            if (_legacyDefault)
            {
                Status = CoordinateSystem2DStatus.Default;
                _legacyDefault = false;
            }

            if (_legacyFileId > 0)
            {
                XmlCalibrationFileId = _legacyFileId;
                _legacyFileId = 0;
            }
        }
        public object Clone()
        {
            // The serialization round trip copies only data members, so the clone has no
            // PropertyChanged subscribers; calibration and AOI are then reattached by hand.
            CoordinateSystem2D c = ObjectSerializer<CoordinateSystem2D>.DeserializeFromString(ObjectSerializer<CoordinateSystem2D>.Serialize(this));
            c.SetValuesOnDeserialized(CameraCalibration, CurrentAoi);
            return c;
        }
        public CoordinateSystem2D CloneOnlyCameraCalibration()
        {
            const bool shown = true;

            // Only the calibration flag, calibration and AOI are copied; the handles, scale and
            // Status Default come from a fresh instance.
            CoordinateSystem2D c = new CoordinateSystem2D(shown) { _cameraCalibrationActive = _cameraCalibrationActive};
            c.SetValuesOnDeserialized(CameraCalibration, CurrentAoi);
            return c;
        }
        public void Dispose()
        {
        }
    }
}
