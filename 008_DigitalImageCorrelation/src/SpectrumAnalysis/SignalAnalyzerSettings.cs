using System;
using System.ComponentModel;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Represents information that controls signal analysis.
    /// </summary>
    public unsafe partial class SignalAnalyzerSettings : Component
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignalAnalyzerSettings"/> class.
        /// </summary>
        public SignalAnalyzerSettings()
        {
            // If native creation throws, the component is disposed before the exception leaves the
            // constructor.
            bool release = false;
            try
            {
                m_native = this.createNative();
                release = true;
            }
            finally
            {
                if (!release)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Makes a deeply-copied copy of current SignalAnalyzerSettings.
        /// </summary>
        /// <returns></returns>
        public SignalAnalyzerSettings Clone()
        {
            SignalAnalyzerSettings restultObject = new SignalAnalyzerSettings();

            // DataLength is copied first and only when non-zero, because setting it can reset
            // DataStart and WindowSize; the later assignments then restore the source values.
            if (this.DataLength != 0)
                restultObject.DataLength = this.DataLength;
            restultObject.TimeStep = this.TimeStep;
            restultObject.WindowSize = this.WindowSize;
            restultObject.DataStep = this.DataStep;
            restultObject.DataStart = this.DataStart;

            return restultObject;
        }

        #region Property events trigger
        private void destroy()
        {
            destroyNative();
        }

        /// <summary>Occurs when time step changes.</summary>
        public event Del TimeStepChanged;

        #pragma warning disable 0067
        protected void raise_TimeStepChanged(double value0)
        {
            Del eh = TimeStepChanged;
            if (eh != null)
            {
                eh(value0);
            }
        }
        #pragma warning restore 0067

        /// <summary> Occurs when window size changes.</summary>
        public event Del2 WindowSizeChanged;

        #pragma warning disable 0067
        protected void raise_WindowSizeChanged(int value0)
        {
            Del2 eh = WindowSizeChanged;
            if (eh != null)
            {
                eh(value0);
            }
        }
        #pragma warning restore 0067

        /// <summary> Occurs when index of start sample changes.</summary>
        public event Del2 DataStartChanged;

        #pragma warning disable 0067
        protected void raise_DataStartChanged(int value0)
        {
            Del2 eh = DataStartChanged;
            if (eh != null)
            {
                eh(value0);
            }
        }
        #pragma warning restore 0067
        #endregion

        internal unsafe SpectrumAnalysis_native.SignalAnalyzerSettings* m_native;
        internal int m_dataLength;

        /// <summary>
        /// Gets or sets the data length.
        /// </summary>
        /// <value>The length of the data.</value>
        /// <exception cref="System.Exception">Apply rule: val &gt;= 0</exception>
        public int DataLength
        {
            set
            {
                if(value < 0)
                    throw new Exception("val >= 0");

                m_dataLength = value;

                // Shrinks the range to fit, e.g. length 7 with DataStart 2 and WindowSize 6
                // becomes DataStart 0 and WindowSize 6, an even size.
                if (value < DataStart + WindowSize)
                {
                    DataStart = 0;
                    WindowSize = value - value % 2;
                }
            }
            get
            {
                return m_dataLength;
            }
        }

        /// <summary>
        /// Gets or sets the time between samples in milliseconds.
        /// </summary>
        /// <value>The time step.</value>
        public unsafe double TimeStep
        {
            get
            {
                return m_native->TimeStep;
            }
            set
            {
                m_native->TimeStep = value;
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // The exact runtime type must match, so a base instance never equals a derived one.
            if ((null == obj) || (this.GetType() != obj.GetType()))
            {
                return false;
            }
            else
            {
                SignalAnalyzerSettings other = (SignalAnalyzerSettings)obj;
                return (
                this.DataLength == other.DataLength &&
                this.TimeStep == other.TimeStep &&
                this.WindowSize == other.WindowSize &&
                this.DataStep == other.DataStep &&
                this.DataStart == other.DataStart);

            }
        }

        /// <summary>
        /// Gets the hash code.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Uses the same five values as Equals, so equal settings give equal hashes.
            return (DataLength.GetHashCode() * 3 + TimeStep.GetHashCode() * 5 + WindowSize.GetHashCode() * 7 + DataStep.GetHashCode() * 11 + DataStart.GetHashCode() * 13 +17);
        }

        private void destroyNative()
        {
            cleanUp();
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="SignalAnalyzerSettings" /> is reclaimed by garbage collection.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // Native cleanup runs first; base.Dispose runs even if cleanup throws.
            if (disposing)
            {
                try
                {
                    this.destroy();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    this.destroyNative();
                }
                finally
                {
                    base.Dispose(false);
                }
            }     
        }

        /// <summary>
        /// If FinishCreate throws, the half-built native object is cleaned up in finally; a null
        /// from Create is returned as is.
        /// </summary>
        internal virtual SpectrumAnalysis_native.SignalAnalyzerSettings* createNative()
        {
            SpectrumAnalysis_native.SignalAnalyzerSettings* ptr = (SpectrumAnalysis_native.SignalAnalyzerSettings*)SignalAnalyzerSettingsNaive_API.Create();
            bool release = false;
            try
            {
                if (ptr != null)
                {
                    var tmp = SignalAnalyzerSettingsNaive_API.FinishCreate(ptr);
                    release = true;
                    return tmp;
                }
                else
                {
                    release = true;
                    return null;
                }
            }
            finally
            {
                if (!release)
                    SignalAnalyzerSettingsNaive_API.Cleanup(ptr);
            }
        }

        internal virtual void cleanUp()
        {
            if (m_native != null)
            {
                SignalAnalyzerSettingsNaive_API.Cleanup(m_native);
                m_native = null;
            }
        }
    }
}
