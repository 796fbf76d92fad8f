using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Поисковик крестов. Перехватывает управление в случае обнаружения на сцене крестов.
    /// Возвращает темплейт из крестов.
    /// </summary>
    public class CrossFinder : IPatternFinder
    {
        /// <summary>
        /// The type has no state, so construction does nothing.
        /// </summary>
        public CrossFinder()
        {
        }

        public Point2<float>[] Find(Matrix<byte> image)
        {
            return dic.PatternFinder.FindCrosses(image);
        }
    }
}
