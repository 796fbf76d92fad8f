using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Поисковик точек. Перехватывает управление в случае обнаружения на сцене точек.
    /// Возвращает темплейт из найденных точек.
    /// </summary>
    public class DotsFinder : IPatternFinder
    {
        /// <summary>
        /// The type has no state, so construction does nothing.
        /// </summary>
        public DotsFinder()
        {
        }

        public Point2<float>[] Find(Matrix<byte> image)
        {
            return dic.PatternFinder.FindDots(image);
        }
    }
}
