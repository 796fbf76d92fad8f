using System;
using System.Linq;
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
    public partial class CorrelationOptions
    {
        public CorrelationOptions()
        {
            TemplateSize = new TemplateSize(21, 21);
        }

        public TemplateSize TemplateSize { get; set; }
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
