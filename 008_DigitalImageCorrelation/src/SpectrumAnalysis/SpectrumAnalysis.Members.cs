using System;
using System.Linq;

namespace SpectrumAnalysis
{
    /// <summary>Handles a changed time value.</summary>
    public delegate void Del(double value);

    /// <summary>Handles a changed sample count or index.</summary>
    public delegate void Del2(int value);

    public unsafe partial class SignalAnalyzerSettings
    {
        /// <summary>
        /// Gets or sets the number of samples in the analysed window.
        /// </summary>
        public int WindowSize
        {
            get
            {
                return m_native->WindowSize;
            }
            set
            {
                m_native->WindowSize = value;
                raise_WindowSizeChanged(value);
            }
        }

        /// <summary>
        /// Gets or sets the index of the first analysed sample.
        /// </summary>
        public int DataStart
        {
            get
            {
                return m_native->DataStart;
            }
            set
            {
                m_native->DataStart = value;
                raise_DataStartChanged(value);
            }
        }

        /// <summary>
        /// Gets or sets the number of samples between the starts of successive windows.
        /// </summary>
        public int DataStep
        {
            get
            {
                return m_native->DataStep;
            }
            set
            {
                m_native->DataStep = value;
            }
        }
    }

    public partial class SpectrumAnalyzerSettings
    {
        /// <summary>
        /// Gets or sets the window function applied to each window.
        /// </summary>
        public unsafe WindowFunctionType WindowType
        {
            get
            {
                return (WindowFunctionType)m_nativeSpectrumSettings->WindowType;
            }
            set
            {
                m_nativeSpectrumSettings->WindowType = (int)value;
            }
        }

        /// <summary>
        /// Gets or sets the computation method: Welch's method averages the windows from DataStart on, the others
        /// analyse the window at DataStart.
        /// </summary>
        public unsafe ComputationMethod Method
        {
            get
            {
                return (ComputationMethod)m_nativeSpectrumSettings->Method;
            }
            set
            {
                m_nativeSpectrumSettings->Method = (int)value;
            }
        }
    }

    public unsafe partial class SpectrumAnalyzer
    {
        /// <summary>
        /// Initializes a new analyzer with a copy of the settings.
        /// </summary>
        public SpectrumAnalyzer(SpectrumAnalyzerSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));
            m_native = SpectrumAnalyzerNaive_API.Create(settings.m_nativeSpectrumSettings, settings.DataLength);
        }

        /// <summary>
        /// Computes the amplitude and phase spectrum of the samples (NaN for a missing sample).
        /// </summary>
        public FrequencySpectrum Calculate(double[] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            if (m_native == null)
                throw new ObjectDisposedException("SpectrumAnalyzer");
            return new FrequencySpectrum(SpectrumAnalyzerNaive_API.Calculate(m_native, data));
        }

        /// <summary>
        /// Computes the spectrum of each signal.
        /// </summary>
        public FrequencySpectrum[] Calculate(double[][] data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));
            return data.Select(Calculate).ToArray();
        }

        private void cleanup_not_namaged()
        {
            if (m_native != null)
                SpectrumAnalyzerNaive_API.slow_delete(m_native);
            m_native = null;
        }
    }

    public abstract unsafe partial class NdftAnalyzer
    {
        private void cleanup_not_namaged()
        {
            if (m_native != null)
                NdftAnalyzerNaive_API.slow_delete(m_native);
            m_native = null;
            m_isFinilized = true;
        }
    }
}
