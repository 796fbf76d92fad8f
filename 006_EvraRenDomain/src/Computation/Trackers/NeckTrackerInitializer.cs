/*
 * Sets up measurement cross sections across a neck-shaped region and makes them one real-world
 * length, using the latest camera frame given through SetFrame. CreateCrossSections spaces lines
 * evenly across the bounding rectangle. DetectEdges moves each unfixed line's ends onto image
 * edges found near the measured line. MakeCrossSectionsSameLength then picks a common length in
 * millimetres and fits one line through the section starts with RANSAC. It rebuilds each section
 * from that line and moves the measured line to the middle of the sections. Every frame read uses
 * a local copy taken from the shared thread-safe provider.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using DigitalImageCorrelation;
using DigitalImageCorrelation.PatternFinding;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.RANSAC;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Misc;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Domain.Computation.Trackers
{
	internal class NeckTrackerInitializer : INeckGaugeInitializer, IDisposable
	{
	    /// <summary>
	    /// A fitted line stored as y = f(x), or as x = f(y) when transposed, because vertical data
	    /// is fitted with its coordinates swapped. Moves away from the line are made along y
	    /// (normal) or along x (transposed).
	    /// </summary>
	    private class TransposableLineEquation
	    {
	        private readonly DoublePoint _distantPointsDirection;
	        private readonly bool _isTransposed;
	        private readonly DoubleLineEquation _lineEquation;
	        public TransposableLineEquation(DoubleLineEquation lineEquation, bool isTransposed)
	        {
	            _lineEquation = lineEquation;
	            _isTransposed = isTransposed;
	            // The step direction is the axis across the stored line: (1,0) for a transposed
	            // line and (0,1) otherwise.
	            _distantPointsDirection = isTransposed ? new DoublePoint(1, 0) : new DoublePoint(0, 1);
	        }
	        /// <summary>
	        /// Keeps the seed's coordinate along the line and computes the other one from the
	        /// equation. A transposed line reads the seed's Y as its input and returns the result
	        /// as X.
	        /// </summary>
	        public DoublePoint GetPointOnLine(DoublePoint seedPoint)
	        {
	            if (_isTransposed)
	            {
	                return new DoublePoint(_lineEquation.GetY(seedPoint.Y), seedPoint.Y);
	            }
	            return new DoublePoint(seedPoint.X, _lineEquation.GetY(seedPoint.X));
	        }
	        /// <summary>
	        /// Projects the seed onto the line, then steps the given millimetre distance along the
	        /// cross axis. Only the cross-axis coordinate of the result is used; the other one is
	        /// taken back from the seed, so any sideways drift from the pixel-to-mm mapping is
	        /// dropped.
	        /// </summary>
	        public DoublePoint GetPointAtDistance(DoublePoint seedPoint, double distance, IPxToMmPointConverter transformation)
	        {	            
	            var pointOnLine = GetPointOnLine(seedPoint);
	            var pointAtDistance = FindPixelPointWithGivenRealDistance(transformation, pointOnLine,
	                _distantPointsDirection, distance);
	            if (Math.Abs(_distantPointsDirection.X) < double.Epsilon)
	            {
	                return new DoublePoint(seedPoint.X, pointAtDistance.Y);
	            }
	            return new DoublePoint(pointAtDistance.X, seedPoint.Y);
	        }
	    }
		/// <summary>
		/// Tolerance of 3.0 px. It is turned into millimetres as the inlier threshold when lengths
		/// are averaged, and used directly as the inlier threshold of the line regression.
		/// </summary>
		private static readonly double EdgeConfidence = 3.0;

	    private readonly ThreadSafeFrameProvider _frameProvider = new ThreadSafeFrameProvider();

		public int MinimumSize
		{
			get { return 4; }
		}

		public int DefaultNumberOfCrossSections
		{
			get { return 5; }
		}

		/// <summary>
		/// Empty until a frame has been set; after that, the frame's pixel size.
		/// </summary>
		public Size EffectiveArea
		{
			get
			{
                if (_frameProvider.FrameIsNull)
			    {
			        return Size.Empty;
			    }
			    return _frameProvider.FrameSize;
			}
		}

        /// <summary>
        /// Throws unless both rectangle sides are at least MinimumSize and the count is positive.
        /// Sections sit at evenly spaced fractions strictly inside the rectangle, never on its
        /// border.
        /// </summary>
        public DoubleLine[] CreateCrossSections(DoubleLine measuredLine, DoubleRectangle boundingRectangle,
		    int numberOfCrossSections)
        {
	        if (boundingRectangle.Width < MinimumSize)
	        {
	            throw new ArgumentException("width must be at least MinimumSize.");
	        }
	        if (boundingRectangle.Height < MinimumSize)
	        {
	            throw new ArgumentException("height must be at least MinimumSize.");
	        }
	        if (numberOfCrossSections <= 0)
	        {
	            throw new ArgumentException("numberOfCrossSections must be positive and non-zero.");
	        }

            var almostNormalDirection = new AlmostOrthogonalLine(
                measuredLine, boundingRectangle.GetAxisDirection(measuredLine));

            var crossSections = new DoubleLine[numberOfCrossSections];

            for (int i = 0; i < numberOfCrossSections; ++i)
            {
                // With 5 sections the ratios are 1/6, 2/6, 3/6, 4/6 and 5/6.
                var ratio = (i + 1.0)/(numberOfCrossSections + 1.0);
                crossSections[i] = boundingRectangle.GetCrossSection(
                    ratio, almostNormalDirection.LineDirection.Rotate());
            }

            return crossSections;
		}

		/// <summary>
		/// Fixed sections are kept as given unless they have left the rectangle or no longer cross
		/// the measured line; such sections are unfixed and detected again. The mask and the
		/// sections are changed in place.
		/// </summary>
		public void DetectEdges(DoubleLine measuredLine, DoubleRectangle boundingRectangle,
            DoubleLine[] inOutCrossSections, bool[] inOutFixedMask, out bool[] isCrossSectionDetected, bool edgesMostDistant)
	    {
	        if(inOutCrossSections==null)
	        {
	            throw new ArgumentNullException("inOutCrossSections");
	        }
            if (inOutFixedMask == null)
            {
                throw new ArgumentNullException("inOutFixedMask");
            }
	        LegacyContract.Requires<ArgumentException>(inOutCrossSections.Length == inOutFixedMask.Length);

            using (var frame = _frameProvider.GetLocalFrameCopy())
            {
                // Allocated before the early return so the out array always exists. With no frame,
                // every entry stays false.
                isCrossSectionDetected = new bool[inOutCrossSections.Length];
                if (inOutCrossSections.Length == 0 || frame == null)
                {
                    return;
                }

                var direction = boundingRectangle.GetAxisDirection(measuredLine);

                var line = new AlmostOrthogonalLine(measuredLine, direction);
                var image = frame.Value.AsMatrix();

                for (int i = 0; i < inOutCrossSections.Length; ++i)
                {
                    // A fixed section that is out of bounds loses its fixed flag here, so the
                    // block below detects it again.
                    if (inOutFixedMask[i] && IsCrossSectionOutOfBounds(line, boundingRectangle, inOutCrossSections[i]))
                    {
                        inOutFixedMask[i] = false;
                    }

                    // Fixed sections count as detected; a detected section is marked false only
                    // when one of its edges fails.
                    isCrossSectionDetected[i] = true;
                    if (!inOutFixedMask[i])                    
                    {                    
                        // Uses the same evenly spaced position as CreateCrossSections, so each
                        // index searches from its default place.
                        var searchSection = boundingRectangle.GetCrossSection(
                            (i + 1.0) / (inOutCrossSections.Length + 1.0), line.LineDirection.Rotate());

                        // When detection fails at an end, that end falls back to the default
                        // search point and the section is flagged as undetected.
                        var start = DetectCrossSectionEdge(image, searchSection.StartPoint, line, edgesMostDistant);
                        if (!start.IsValid)
                        {
                            isCrossSectionDetected[i] = false;
                            start = searchSection.StartPoint;
                        }
                        var end = DetectCrossSectionEdge(image, searchSection.EndPoint, line, edgesMostDistant);
                        if (!end.IsValid)
                        {
                            isCrossSectionDetected[i] = false;
                            end = searchSection.EndPoint;
                        }

                        inOutCrossSections[i] = new DoubleLine(start, end);
                    }                    
                }
            }
	    }

        /// <summary>
        /// Runs PAE edge detection from one end of the search section toward that end's projection
        /// on the measured line. The window size comes from the width detection settings.
        /// </summary>
        private DoublePoint DetectCrossSectionEdge(Matrix<byte> image, DoublePoint initLocation,
           AlmostOrthogonalLine line, bool detectMostDistant)
        {
            var initialPoint = initLocation.ToPoint2F();
            var direction = line.ProjectPoint(initLocation).ToPoint2F();

            var paeSize = SettingsLocator.Instance.GetSettings<ComputationSettings>().
                WidthMeasurementParameters.WidthDetectionParameters.PaeSize;

            var rootWidthEdges = EdgeDetection.DetectByPae(
                image, initialPoint, direction, paeSize);

            if (!rootWidthEdges.Any())
            {
                return DoublePoint.Invalid;
            }

            // Returns Invalid when nothing is found. Otherwise it takes the first edge for
            // detectMostDistant and the last edge for the other mode.
            return new DoublePoint(detectMostDistant ? rootWidthEdges[0] : rootWidthEdges.Last());
        }

	    private double CalculateLength(double? length, int? referenceCrossSectionIndex,
	        IPxToMmPointConverter pxToMmTransformation, IReadOnlyList<DoubleLine> selectedCrossSections)
	    {
	        if (length.HasValue)
	        {
	            return length.Value;
	        }
	        if (referenceCrossSectionIndex.HasValue)
            {
                return pxToMmTransformation.ConvertPxToMm(selectedCrossSections[0]).Length;
            }

	        // Converts the 3 px tolerance into millimetres at each section start. The largest
	        // value becomes the averaging threshold, so the worst local scale sets the inlier
	        // band.
	        var transformedCrossSectionStarts = selectedCrossSections.Select(
	            s => pxToMmTransformation.TransformDistanceAroundPoint(s.StartPoint, EdgeConfidence));

	        var maxElement = transformedCrossSectionStarts.Max();

	        var transformedLengths = selectedCrossSections.Select(
                s => pxToMmTransformation.ConvertPxToMm(s).Length).
                ToArray();

	        var averagingRansac = new RansacAverager(maxElement);

	        // At least half plus one of the lengths must agree; with 5 sections that is 3.
	        return averagingRansac.ComputeWithFallback(transformedLengths, transformedLengths.Length / 2 + 1, 1, 30);
	    }

	    /// <summary>
	    /// Validity flags are rewritten by the rebuild step. Nothing changes when fewer than two
	    /// sections are valid or the valid range misses the middle index.
	    /// </summary>
	    public void MakeCrossSectionsSameLength(DoubleLine[] crossSections, ref DoubleLine measuredLine,
            DoubleRectangle boundingRectangle, int? referenceCrossSectionIndex,
            IPxToMmPointConverter pxToMmTransformation, double? length, bool[] crossSectionsValidities)
        {
	        if (crossSections == null)
	        {
	            throw new ArgumentNullException("crossSections");
	        }
            if (pxToMmTransformation == null)
            {
                throw new ArgumentNullException("pxToMmTransformation");
            }
            if (crossSectionsValidities == null)
            {
                throw new ArgumentNullException("crossSectionsValidities");
            }

            LegacyContract.Requires<ArgumentException>(crossSectionsValidities.Length == crossSections.Length);

	        // The reference section must itself be valid, because its length is used as the
	        // target.
	        if (referenceCrossSectionIndex.HasValue && !crossSectionsValidities[referenceCrossSectionIndex.Value])
            {
                throw new ArgumentException("If referenceCrossSectionIndex is not null than corresponding cross section must be valid.");
            }
            var almostOrthogonalLine = new AlmostOrthogonalLine(measuredLine, boundingRectangle.GetAxisDirection(measuredLine));
            
            int firstValidIndex = -1;
            int lastValidIndex = -1;            

            for (var i = 0; i < crossSections.Length; i++)
            {
                if (!crossSectionsValidities[i])
                {
                    continue;
                }
                if (firstValidIndex == -1)
                {
                    firstValidIndex = i;
                }
                lastValidIndex = i;
            }

            // This also covers the case with no valid section, where both indices stay -1.
            if (firstValidIndex == lastValidIndex)
            {
                return;
            }

            // Check that measured line goes in the middle of crosssections, because only one point on the measured line is
            // calculated for producing the lines with the same length.
            if (firstValidIndex > crossSections.Length / 2 || lastValidIndex < crossSections.Length / 2)
            {
                // With 5 sections the middle index is 2, so the valid range must start at or
                // before 2 and end at or after 2.
                return;
            }

            // With a reference, the pair is the reference plus the farther of the first and last
            // valid sections. With valid 0..4 and reference 1, section 4 is paired with it. On a
            // tie such as reference 2, the first valid index wins.
            var selectedCrossSections = referenceCrossSectionIndex.HasValue
                ? new[]
                {
                    crossSections[referenceCrossSectionIndex.Value],
                    crossSections[
                        Math.Abs(referenceCrossSectionIndex.Value - firstValidIndex) <
                        Math.Abs(referenceCrossSectionIndex.Value - lastValidIndex)
                            ? lastValidIndex
                            : firstValidIndex]
                }
                : crossSections.Where((s, i) => crossSectionsValidities[i]).ToArray();

            var targetLength = CalculateLength(length, referenceCrossSectionIndex, pxToMmTransformation,
                selectedCrossSections);

            // The fitted start line gives every section a common base, so equal lengths measured
            // from it line up.
            var sectionStartsLine = FindSectionStartsLine(selectedCrossSections, almostOrthogonalLine,
                pxToMmTransformation, targetLength);

	        MakeCrossSectionsSameLength(crossSections, ref measuredLine, boundingRectangle, pxToMmTransformation,
	            targetLength, crossSectionsValidities, sectionStartsLine);        
        }

        /// <summary>
        /// Rebuilds every section, including invalid ones, from its own start point as seed.
        /// Validity becomes whether the rebuilt section fits in the rectangle. The measured line is
        /// then moved half the length away from the start line, keeping its ends' along-line
        /// coordinates.
        /// </summary>
        private void MakeCrossSectionsSameLength(DoubleLine[] crossSections, ref DoubleLine measuredLine,
            DoubleRectangle boundingRectangle, IPxToMmPointConverter pxToMmTransformation, double length,
            bool[] crossSectionValidities, TransposableLineEquation sectionStartsLine)
        {
            for (int i = 0; i < crossSections.Length; ++i)
            {
                var cs = GetCrossSection(sectionStartsLine, crossSections[i].StartPoint,
                    length, boundingRectangle, pxToMmTransformation);

                if (cs.HasValue)
                {
                    crossSections[i] = cs.Value;
                    crossSectionValidities[i] = true;
                }
                else
                {
                    crossSectionValidities[i] = false;
                }
            }

            var start = sectionStartsLine.GetPointAtDistance(
                measuredLine.StartPoint, length / 2.0, pxToMmTransformation);

            var end = sectionStartsLine.GetPointAtDistance(
                measuredLine.EndPoint, length / 2.0, pxToMmTransformation);

            measuredLine = new DoubleLine(start, end);
        }
     
        /// <summary>
        /// Both ends come from the fitted line: the start is the seed projected onto it, and the
        /// end lies the target millimetres across it. Returns null if either end falls outside the
        /// rectangle.
        /// </summary>
        private DoubleLine? GetCrossSection(TransposableLineEquation sectionStartsLine, DoublePoint seedPoint,
            double length, DoubleRectangle boundingRectangle, IPxToMmPointConverter pxToMmTransformation)
        {
            var start = sectionStartsLine.GetPointOnLine(seedPoint);
            var end = sectionStartsLine.GetPointAtDistance(seedPoint, length, pxToMmTransformation);

            // Small tolerance to allow detection of points that are on lines but not strictly inside them
            // due to rounding errors (i.e. PointF.ToPoint()).
            var tolerance = 0.1;

            if (!boundingRectangle.IsPointInside(start, tolerance) || !boundingRectangle.IsPointInside(end, tolerance))
            {
                return null;
            }
                
            
            return new DoubleLine(start, end);
        }

        /// <summary>
        /// Makes a local linear estimate of the mapping from a one-pixel step. The step is mapped
        /// to millimetres and normalised, scaled by the distance, and mapped back to pixels. A
        /// negative distance goes the opposite way.
        /// </summary>
        private static DoublePoint FindPixelPointWithGivenRealDistance(
            IPxToMmPointConverter transformation, DoublePoint point, DoublePoint direction, double distance)
        {
            var pointTransformedToMm = transformation.ConvertPxToMm(point);
            var pointTransformedToMmPlusDirection = transformation.ConvertPxToMm(point + direction);

            // For example, a distance of 10 turns the one-pixel step into a 10 mm vector in the
            // local mapped direction.
            var resultDirection = distance*(pointTransformedToMmPlusDirection - pointTransformedToMm).GetNormalized();
            var transformedResultPoint = pointTransformedToMm + resultDirection;

            return transformation.ConvertMmToPx(transformedResultPoint);
        }

        /// <summary>
        /// Fits the base line with two samples per section: its start, and the point found by
        /// stepping back the target length from its end. With sections of even lengths, both
        /// samples of a section coincide.
        /// </summary>
        private TransposableLineEquation FindSectionStartsLine(IReadOnlyList<DoubleLine> validCrossSections,
            AlmostOrthogonalLine measuredLine, IPxToMmPointConverter pxToMmTransformation, double targetLengthOfCrossSections)
        {
            var unitDirectionOnLine = measuredLine.LineDirection == Direction.Horizontal
                ? new DoublePoint(0, 1)
                : new DoublePoint(1, 0);

            var pointForEstimatingBaseLine = new PointF[validCrossSections.Count * 2];

            for (int i = 0; i < validCrossSections.Count; ++i)
            {
                pointForEstimatingBaseLine[2 * i] = validCrossSections[i].StartPoint.ToPointF();
                var pointOnLine = FindPixelPointWithGivenRealDistance(pxToMmTransformation,
                    validCrossSections[i].EndPoint, unitDirectionOnLine, -targetLengthOfCrossSections);

                pointForEstimatingBaseLine[2 * i + 1] = new PointF((float)pointOnLine.X, (float)pointOnLine.Y);
            }

            // Vertical data is transposed so the regression always fits y as a function of x. The
            // transposed flag on the result maps points back.
            if (measuredLine.LineDirection == Direction.Vertical)
            {
                pointForEstimatingBaseLine = pointForEstimatingBaseLine.Select(p => new PointF(p.Y, p.X)).ToArray();
            }

            // At least half plus one of the points must lie within 3 px of the fitted line; 10
            // points need 6.
            var ransac = new RansacLinearRegression(EdgeConfidence);

            return new TransposableLineEquation(
                ransac.ComputeWithFallback(pointForEstimatingBaseLine, pointForEstimatingBaseLine.Length / 2 + 1, 3, 30),
                measuredLine.LineDirection == Direction.Vertical);            
        }

		public void Dispose()
		{
            _frameProvider.Dispose();
		}

        /// <summary>
        /// A section is out of bounds if an end leaves the rectangle or both ends lie on the same
        /// side of the measured line. A product of zero, with an end on the line, still counts as
        /// crossing.
        /// </summary>
        private bool IsCrossSectionOutOfBounds(AlmostOrthogonalLine measuredLine, DoubleRectangle rect,
                        DoubleLine crossSection)
        {
            var startDist = measuredLine.SignedDistanceToPoint(crossSection.StartPoint);
            var endDist = measuredLine.SignedDistanceToPoint(crossSection.EndPoint);

            // Small tolerance to allow detection of points that are on lines but not strictly inside them
            // due to rounding errors (i.e. PointF.ToPoint()).
            var tolerance = 0.1;

            return !rect.IsPointInside(crossSection.StartPoint, tolerance) ||
                !rect.IsPointInside(crossSection.EndPoint, tolerance) || startDist*endDist > 0.0;
        }

        /// <summary>
        /// Replaces the frame that later detection calls copy from the shared provider.
        /// </summary>
        public void SetFrame(CountedRef<CameraFrameData> frame)
        {
            _frameProvider.SetFrame(frame);
        }
	}
}
