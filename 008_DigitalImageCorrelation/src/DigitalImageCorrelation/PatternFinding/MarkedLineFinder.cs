using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Поисковик помеченных линий. Перехватывает управление в случае обнаружения на сцене линий с разметкой.
    /// Возвращает темплейт из маркерованых линий.
    /// </summary>
    public class MarkedLineFinder : IPatternFinder
    {
        /// <summary>
        /// The type has no state, so construction does nothing.
        /// </summary>
        public MarkedLineFinder()
        {
        }

        public Point2<float>[] Find(Matrix<byte> image)
        {
            return dic.PatternFinder.FindMarkedLines(image);
        }
    }
}
