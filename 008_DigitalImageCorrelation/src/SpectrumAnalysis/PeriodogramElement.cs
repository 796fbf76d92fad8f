/*
 * Mutable value type that holds one periodogram point: frequency, power, energy, amplitude and
 * phase, each a plain double property over its own private field. A default instance has all five
 * at zero, and copies are independent because it is a struct.
 */
namespace SpectrumAnalysis
{
    public struct PeriodogramElement
    {
        private double m_frequency;

        public double Frequency
        {
            get { return m_frequency; }
            set { m_frequency = value; }
        }
        private double m_power;
        
        public double Power
        {
            get { return m_power; }
            set { m_power = value; }
        }
        private double m_energy;
        
        public double Energy
        {
            get { return m_energy; }
            set { m_energy = value; }
        }

        private double m_amplitude;

        public double Amplitude
        {
            get { return m_amplitude; }
            set { m_amplitude = value; }
        }

        private double m_phase;

        public double Phase
        {
            get { return m_phase; }
            set { m_phase = value; }
        }
    }
}
