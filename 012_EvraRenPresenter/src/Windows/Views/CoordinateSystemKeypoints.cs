/*
 * Groups pixel and millimetre keypoints with their tags and origin; AreEmpty checks only the pixel
 * array, AreAnyMmCoordinatesDefined is true if any millimetre point reports IsValid, and both
 * throw while their array is null.
 */
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;

namespace EvraRen.Presenter.Windows.Views
{
    public class CoordinateSystemKeypoints
    {
        public DoublePoint[] PointCoordinatesPx { get; set; }
        public DoublePoint[] PointCoordinatesMm { get; set; }

        public string[] PointTags { get; set; }

        public DoublePoint OriginPosition { get; set; }

        public bool AreEmpty => PointCoordinatesPx.Length == 0;
        public bool AreAnyMmCoordinatesDefined => PointCoordinatesMm.Any(item => item.IsValid);
        public bool AreReference { get; set; }
    }
}
