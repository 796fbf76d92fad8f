using System.ComponentModel;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Interval statistics of time-domain waveform.
    /// </summary>
    public class SignalInfo : Component
    {
        /// <summary>
        /// Kept outside the grid groups; Time is hidden from property browsing.
        /// </summary>
        private double m_time;

        /// <summary>
        /// The ReadOnly attributes apply only to property grids; the setters stay public for
        /// filling in results.
        /// </summary>
        private double m_peakToPeak;
        /// <summary>
        /// Peak to peak value of signal.
        /// </summary>
        [Category("General")]
        [ReadOnly(true)]
        [Description("Peak to peak value of signal.")]
        public double PeakToPeak
        {
            set { m_peakToPeak = value; }
            get { return m_peakToPeak; }
        }
        private double m_peak;
        /// <summary>
        /// Peak value of signal.
        /// </summary>
        [Category("General")]
        [ReadOnly(true)]
        [Description("Peak value of signal.")]
        public double Peak
        {
            set { m_peak = value; }
            get { return m_peak; }
        }

        private double m_rms;
        /// <summary>
        /// Root mean square (effective) value of signal.
        /// </summary>
        [Category("General")]
        [ReadOnly(true)]
        [Description("Root mean square (effective) value of signal.")]
        public double Rms
        {
            set { m_rms = value; }
            get { return m_rms; }
        }

        private double m_crestFactor;
        /// <summary>
        /// Crest factor of signal.
        /// </summary>
        [Category("General")]
        [ReadOnly(true)]
        [Description("Crest factor of signal.")]
        public double CrestFactor
        {
            set { m_crestFactor = value; }
            get { return m_crestFactor; }
        }

        private double m_min;
        /// <summary>
        /// Min value of signal.
        /// </summary>
        [Category("General")]
        [ReadOnly(true)]
        [Description("Min value of signal.")]
        public double Min
        {
            set { m_min = value; }
            get { return m_min; }
        }

        private double m_max;
        /// <summary>
        /// Max value of signal.
        /// </summary>
        [Category("General")]
        [ReadOnly(true)]
        [Description("Max value of signal.")]
        public double Max
        {
            set { m_max = value; }
            get { return m_max; }
        }

        [Browsable(false)]
        public double Time
        {
            set { m_time = value; }
            get { return m_time; }
        }
    }
}
