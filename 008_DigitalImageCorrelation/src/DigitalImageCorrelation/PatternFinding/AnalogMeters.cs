/*
 * Holds a meter hand's deflection angle as a plain settable value with no range checks, and a
 * detector class whose only member is a parameterless constructor.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation.PatternFinding
{
    /// <summary>
    /// Стрелка.
    /// </summary>
    public class AnalogMeterHand
    {
        /// <summary>
        /// Stored exactly as set. Neither its unit nor its range is enforced here.
        /// </summary>
        double m_angle;

        public AnalogMeterHand()
        {
        }

        /// <summary>
        /// Отклонение стрелки.
        /// </summary>
        public double Angle
        {
            get
            {
                return this.m_angle;
            }
            set
            {
                this.m_angle = value;
            }
        }
    }

    /// <summary>
    /// Детектор положения стрелки аналогового измерителя.
    /// </summary>
    public class AnalogMeterDetector
    {
        public AnalogMeterDetector()
        {
        }
    }
}
