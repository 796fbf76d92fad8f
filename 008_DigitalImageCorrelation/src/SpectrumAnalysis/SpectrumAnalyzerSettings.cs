/*
 * Extends the signal settings with a window type and a computation method, backed by a native
 * spectrum-settings object instead of the base one. The base constructor calls the virtual
 * createNative, which runs the override here and stores the result in m_native. This constructor
 * then keeps the same pointer typed as spectrum settings. Release also runs through the base,
 * whose Dispose reaches the virtual cleanUp; the override here frees the native object and clears
 * both pointer fields.
 */
using System;
using System.Runtime.ExceptionServices;

namespace SpectrumAnalysis
{
    /// <summary>
    /// Represents information that controls spectrum analysis.
    /// </summary>
    public partial class SpectrumAnalyzerSettings : SignalAnalyzerSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SpectrumAnalyzerSettings"/> class with default settings.
        /// </summary>
        public unsafe SpectrumAnalyzerSettings()
            : base()
        {
            // Valid only after base() returns: the createNative override ran during the base
            // constructor, but this field was still null then.
            this.m_nativeSpectrumSettings = (SpectrumAnalysis_native.SpectrumAnalyzerSettings*)m_native;
        }

        /// <summary>
        /// Makes a deeply-copied copy of current SpectrumAnalyzerSettings.
        /// </summary>
        /// <returns></returns>
        public SpectrumAnalyzerSettings Clone()
        {
            SpectrumAnalyzerSettings restultObject = new SpectrumAnalyzerSettings();

            // Copied first, and only when non-zero, because the DataLength setter may reset
            // DataStart to 0 and round WindowSize down to even. For example, 7 below DataStart
            // plus WindowSize gives WindowSize 6, and the later lines restore the source's values.
            if (this.DataLength != 0)
                restultObject.DataLength = this.DataLength;
            restultObject.TimeStep = this.TimeStep;
            restultObject.WindowSize = this.WindowSize;
            restultObject.DataStep = this.DataStep;
            restultObject.DataStart = this.DataStart;
            restultObject.WindowType = this.WindowType;
            restultObject.Method = this.Method;

            return restultObject;
        }

        #region fields
        internal unsafe SpectrumAnalysis_native.SpectrumAnalyzerSettings* m_nativeSpectrumSettings;
        #endregion

        #region INDisposable

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="SpectrumAnalyzerSettings" /> is reclaimed by garbage collection.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Resolves to this class's private destroy, whose destroyNative is empty; the
                    // real release happens in base.Dispose through the overridden cleanUp.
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
                    // Reached from Component's finalizer; here too, only base.Dispose(false) frees
                    // native memory.
                    this.destroyNative();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion

        public override bool Equals(object obj)
        {
            if ((null == obj) || (this.GetType() != obj.GetType()))
            {
                return false;
            }
            else
            {
                SpectrumAnalyzerSettings other = (SpectrumAnalyzerSettings)obj;
                // base.Equals already requires identical runtime types and compares the five
                // shared settings, so only the two spectrum-specific ones are added.
                return (
                    base.Equals(other) &&
                this.WindowType == other.WindowType &&
                this.Method == other.Method);
            }
        }

        public override int GetHashCode()
        {
            return (base.GetHashCode() * 3 + WindowType.GetHashCode() * 5 + Method.GetHashCode() * 7 + 11);
        }

        #region private metody

        private void destroy()
        {
            destroyNative();
        }

        private void destroyNative()
        {
        }
        #endregion

        internal override unsafe SpectrumAnalysis_native.SignalAnalyzerSettings* createNative()
        {
            SpectrumAnalysis_native.SpectrumAnalyzerSettings* ptr = (SpectrumAnalysis_native.SpectrumAnalyzerSettings*)SpectrumAnalyzerSettingsNaive_API.Create();
            bool release = false;
            try
            {
                if (ptr != null)
                {
                    // If FinishCreate throws, release stays false and the finally block frees ptr;
                    // a null from Create is returned as null without cleanup.
                    SpectrumAnalysis_native.SpectrumAnalyzerSettings* tmp = SpectrumAnalyzerSettingsNaive_API.FinishCreate(ptr);
                    release = true; 
                    return (SpectrumAnalysis_native.SignalAnalyzerSettings*)tmp;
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
                    SpectrumAnalyzerSettingsNaive_API.Cleanup(ptr);
            }
        }

        internal override unsafe void cleanUp()
        {
            // Both fields hold the same address and both are nulled, so a second call does
            // nothing.
            if (this.m_nativeSpectrumSettings != null)
            {
                SpectrumAnalyzerSettingsNaive_API.Cleanup(this.m_nativeSpectrumSettings);
                this.m_nativeSpectrumSettings = null;
                m_native = null;
            }
        }
    }
}
