using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    public class DeformationComputer
    {
        /// <summary>
        /// The type has no state, so construction does nothing.
        /// </summary>
        public DeformationComputer()
        {
        }
    }
}
