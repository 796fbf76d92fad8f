using System;
using System.Linq;
using DigitalImageCorrelation.SceneTracking;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Size of the correlated template (subset) in pixels.
    /// </summary>
    public struct TemplateSize
    {
        public TemplateSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <summary>
    /// Options of one correlation.
    /// </summary>
    public class CorrelationOptions
    {
        public CorrelationOptions()
        {
            TemplateSize = new TemplateSize(21, 21);
            Interpolation = CorrelationInterpolation.BSpline;
            Parameters = CorrelatedParameters.FullAffine;
            ConfidenceInterval = 0.6;
            MaxSquareResidualPerPixel = 0.05;
            MaximumInterationCount = 40;
            Speed = CorrelationSpeed.Fast;
            Method = CorrelationMethod.Standard;
        }

        public TemplateSize TemplateSize { get; set; }

        /// <summary>Sub-pixel interpolation of the grey values.</summary>
        public CorrelationInterpolation Interpolation { get; set; }

        /// <summary>Parameters of the subset's shape function that the correlation adjusts.</summary>
        public CorrelatedParameters Parameters { get; set; }

        /// <summary>Least correlation coefficient [0; 1] of a point that is kept.</summary>
        public double ConfidenceInterval { get; set; }

        /// <summary>Greatest mean square grey residual per pixel of a point that is kept.</summary>
        public double MaxSquareResidualPerPixel { get; set; }

        /// <summary>Most iterations of the sub-pixel refinement.</summary>
        public int MaximumInterationCount { get; set; }

        public CorrelationSpeed Speed { get; set; }

        /// <summary>Smooths the images before the correlation.</summary>
        public bool RemoveImageBlur { get; set; }

        /// <summary>Images between two updates of the reference (0: the first image stays the reference).</summary>
        public int ImagesBetweenIcrementalResets { get; set; }

        /// <summary>Neighbouring points whose loss makes a point lost too.</summary>
        public CorrelationLossGuard CorrelationLossGuard_ { get; set; }

        public CorrelationMethod Method { get; set; }
    }

    /// <summary>
    /// Area of an image that takes part in the correlation: inside one of the included polygons (anywhere when
    /// there are none) and outside all excluded ones.
    /// </summary>
    public class Polygons
    {
        public Polygons(Point2<int>[][] included, Point2<int>[][] excluded)
        {
            Included = included ?? new Point2<int>[0][];
            Excluded = excluded ?? new Point2<int>[0][];
        }

        public Point2<int>[][] Included { get; }

        public Point2<int>[][] Excluded { get; }

        /// <summary>Tells whether a point lies in the area.</summary>
        internal Func<double, double, bool> CreateArea()
        {
            return dic.IScenePointTracker.CreateArea(Included, Excluded);
        }
    }

    /// <summary>
    /// Options of the scene point tracker.
    /// </summary>
    public class SceneTrackingOptions
    {
        public SceneTrackingOptions()
        {
            SequenceCorrelationOptions = new CorrelationOptions();
            BetweenCamerasCorrelationOptions = new CorrelationOptions();
        }

        /// <summary>Correlation of each image with the reference image of its camera.</summary>
        public CorrelationOptions SequenceCorrelationOptions { get; set; }

        /// <summary>Correlation between the images of different cameras.</summary>
        public CorrelationOptions BetweenCamerasCorrelationOptions { get; set; }

        /// <summary>The last camera sees part of the first camera's view, so its points continue into the first camera.</summary>
        public bool FirstAndLastCameraShareView { get; set; }

        /// <summary>Correlated area of each camera; null for the whole images.</summary>
        public Polygons[] CorrelatedAreaPerCamera { get; set; }

        internal Func<double, double, bool>[] GetAreas()
        {
            return CorrelatedAreaPerCamera?.Select(p => p == null ? null : dic.IScenePointTracker.CreateArea(p.Included, p.Excluded)).ToArray();
        }
    }

    /// <summary>
    /// Reference image of one camera with the points tracked in it.
    /// </summary>
    public class SceneTrackingReference
    {
        public DicImage Image { get; set; }

        public Point2<float>[] Points { get; set; }

        /// <summary>Where each point lies in the next camera's image, one transformation per point; null for none.</summary>
        public Transformation2D[] EstimatesToNextCamera { get; set; }
    }

    /// <summary>
    /// Options of the tensile testing tracker.
    /// </summary>
    public class TensileTrackingOptions
    {
        public TensileTrackingOptions()
        {
            SceneOptions = new SceneTrackingOptions();
            TrackerParams = new TensileTrackerParams();
        }

        public SceneTrackingOptions SceneOptions { get; }

        public TensileTrackerParams TrackerParams { get; set; }
    }

    public class TensileTrackerParams
    {
        /// <summary>Share of the dividers [0; 1] that a camera must keep tracking; below it the camera loses them all.</summary>
        public double RelativeRequiredSections { get; set; }
    }

    /// <summary>
    /// Gauge line of the tensile test: dividers at equal sections along a line in the scene.
    /// </summary>
    public class DividedLine
    {
        private DividedLine(Point3<double>[] points)
        {
            Points = points;
        }

        /// <summary>Number of dividers, both ends included.</summary>
        public uint Dividers => (uint)Points.Length;

        internal Point3<double>[] Points { get; }

        /// <summary>The dividers, from one end to the other.</summary>
        public Point3<double>[] GeneratePoints()
        {
            return (Point3<double>[])Points.Clone();
        }

        /// <summary>
        /// The line centred on center along the unit direction, with innerDividers dividers between its two ends,
        /// sectionLength apart.
        /// </summary>
        public static DividedLine Create(Point3<double> center, Point3<double> direction, double sectionLength, uint innerDividers)
        {
            int count = (int)innerDividers + 2;
            var points = new Point3<double>[count];
            for (int i = 0; i < count; i++)
            {
                double t = (i - (count - 1) / 2.0) * sectionLength;
                points[i] = new Point3<double>(center.X + t * direction.X, center.Y + t * direction.Y, center.Z + t * direction.Z);
            }
            return new DividedLine(points);
        }
    }
}
