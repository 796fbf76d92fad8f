using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Поисковик помеченных кругов. Перехватывает управление в случае обнаружения на сцене кругов с разметкой.
    /// Возвращает темплейт из маркерованых кругов.
    /// </summary>
    public class MarkedCirclesFinder : IPatternFinder
    {
        /// <summary>
        /// The type has no state, so construction does nothing.
        /// </summary>
        public MarkedCirclesFinder()
        {
        }

        public Point2<float>[] Find(Matrix<byte> image)
        {
            return dic.PatternFinder.FindMarkedCircles(image);
        }
    }
}
