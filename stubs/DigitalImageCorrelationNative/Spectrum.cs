// Stand-in for the native spectrum analysis engine (not available): settings, analyzers and spectra behind the
// SpectrumAnalysis wrappers. A spectrum is a direct non-uniform discrete Fourier transform of the windowed samples
// at their sample times; missing samples (NaN) are left out, so unevenly sampled signals are analysed as they are.
using System;
using System.Linq;
using DigitalImageCorrelationNative;

namespace SpectrumAnalysis_native
{
    public struct SignalAnalyzerSettings
    {
        public double TimeStep;
        public int WindowSize;
        public int DataStart;
        public int DataStep;
    }

    public struct SpectrumAnalyzerSettings
    {
        public SignalAnalyzerSettings Signal;
        /// <summary>Window function, numbered as SpectrumAnalysis.WindowFunctionType.</summary>
        public int WindowType;
        /// <summary>Computation method, numbered as SpectrumAnalysis.ComputationMethod.</summary>
        public int Method;
    }

    public struct SpectrumAnalyzer
    {
        public SpectrumAnalyzerSettings Settings;
    }

    public struct NdftAnalyzer
    {
        public int NumberOfAnalyzedPhases;
    }

    public struct AdvancedNdftAnalyzer
    {
        public NdftAnalyzer Base;
    }

    public struct FrequencySpectrumElement
    {
        public double Frequency;
        public double Amplitude;
        /// <summary>Radians.</summary>
        public double Phase;
    }

    public struct OptionalFrequencySpectrumElement
    {
        public double Frequency;
        public bool HasValue;
        public double Amplitude;
        public double Phase;
    }

    /// <summary>Elements (FrequencySpectrumElement items) in a native buffer.</summary>
    public struct FrequencySpectrum
    {
        public std.NativeBuffer Buffer;
    }

    internal static class Windows
    {
        /// <summary>Weight of sample n of N for a window numbered as SpectrumAnalysis.WindowFunctionType.</summary>
        public static double Weight(int windowType, int n, int count)
        {
            double m = Math.Max(count - 1, 1), x = 2 * Math.PI * n / m;
            switch (windowType)
            {
                case 1: // Bartlett
                    return 1 - Math.Abs(2 * n / m - 1);
                case 2: // flat top
                    return 0.21557895 - 0.41663158 * Math.Cos(x) + 0.277263158 * Math.Cos(2 * x)
                        - 0.083578947 * Math.Cos(3 * x) + 0.006947368 * Math.Cos(4 * x);
                case 3: // Hamming
                    return 0.54 - 0.46 * Math.Cos(x);
                case 4: // Hann
                    return 0.5 - 0.5 * Math.Cos(x);
                case 5: // Parzen
                    double u = Math.Abs(n - m / 2) / (count / 2.0);
                    return u <= 0.5 ? 1 - 6 * u * u + 6 * u * u * u : 2 * Math.Pow(1 - u, 3);
                default: // none (rectangular)
                    return 1;
            }
        }
    }
}

public static unsafe class SignalAnalyzerSettingsNaive_API
{
    public static SpectrumAnalysis_native.SignalAnalyzerSettings* Create()
    {
        var native = NativeHeap.New<SpectrumAnalysis_native.SignalAnalyzerSettings>();
        native->TimeStep = 1;
        return native;
    }

    public static SpectrumAnalysis_native.SignalAnalyzerSettings* FinishCreate(SpectrumAnalysis_native.SignalAnalyzerSettings* native)
    {
        return native;
    }

    public static void Cleanup(SpectrumAnalysis_native.SignalAnalyzerSettings* native)
    {
        NativeHeap.Delete(native);
    }
}

public static unsafe class SpectrumAnalyzerSettingsNaive_API
{
    public static SpectrumAnalysis_native.SpectrumAnalyzerSettings* Create()
    {
        var native = NativeHeap.New<SpectrumAnalysis_native.SpectrumAnalyzerSettings>();
        native->Signal.TimeStep = 1;
        return native;
    }

    public static SpectrumAnalysis_native.SpectrumAnalyzerSettings* FinishCreate(SpectrumAnalysis_native.SpectrumAnalyzerSettings* native)
    {
        return native;
    }

    public static void Cleanup(SpectrumAnalysis_native.SpectrumAnalyzerSettings* native)
    {
        NativeHeap.Delete(native);
    }
}

public static unsafe class SpectrumAnalyzerNaive_API
{
    private const int WelchMethod = 2;

    /// <summary>An analyzer with a copy of the settings, for signals of dataLength samples.</summary>
    public static SpectrumAnalysis_native.SpectrumAnalyzer* Create(SpectrumAnalysis_native.SpectrumAnalyzerSettings* settings, int dataLength)
    {
        var native = NativeHeap.New<SpectrumAnalysis_native.SpectrumAnalyzer>();
        native->Settings = *settings;
        SpectrumAnalysis_native.SignalAnalyzerSettings* s = &native->Settings.Signal;
        if (!(s->TimeStep > 0))
            throw new ArgumentException("The time step must be positive.");
        s->DataStart = Math.Max(0, Math.Min(s->DataStart, dataLength));
        if (s->WindowSize <= 0 || s->DataStart + s->WindowSize > dataLength)
            s->WindowSize = dataLength - s->DataStart;
        if (s->WindowSize < 2)
            throw new ArgumentException("The window must hold at least two samples.");
        return native;
    }

    /// <summary>The lowest measured frequency, one step above the DC term at the spectrum's first element.</summary>
    public static double MinMeasuredFrequency(SpectrumAnalysis_native.SpectrumAnalyzer* native)
    {
        return MeasuredFrequenciesStep(native);
    }

    public static double MaxMeasuredFrequency(SpectrumAnalysis_native.SpectrumAnalyzer* native)
    {
        return (native->Settings.Signal.WindowSize / 2) * MeasuredFrequenciesStep(native);
    }

    /// <summary>In hertz: the time step is in milliseconds, as the vibrography computer passes it.</summary>
    public static double MeasuredFrequenciesStep(SpectrumAnalysis_native.SpectrumAnalyzer* native)
    {
        return 1e3 / (native->Settings.Signal.WindowSize * native->Settings.Signal.TimeStep);
    }

    /// <summary>
    /// The amplitude and phase spectrum of the window starting at DataStart; with Welch's method the mean power of
    /// all windows from DataStart on, DataStep apart (half a window when DataStep is 0).
    /// </summary>
    public static SpectrumAnalysis_native.FrequencySpectrum* Calculate(SpectrumAnalysis_native.SpectrumAnalyzer* native, double[] data)
    {
        SpectrumAnalysis_native.SpectrumAnalyzerSettings settings = native->Settings;
        int n = settings.Signal.WindowSize;
        int step = settings.Signal.DataStep > 0 ? settings.Signal.DataStep : Math.Max(1, n / 2);
        double dt = settings.Signal.TimeStep / 1e3;
        int bins = n / 2 + 1;
        var power = new double[bins];
        var re = new double[bins];
        var im = new double[bins];
        double[] window = Enumerable.Range(0, n).Select(i => SpectrumAnalysis_native.Windows.Weight(settings.WindowType, i, n)).ToArray();
        int segments = 0;
        for (int start = settings.Signal.DataStart; start + n <= data.Length; start += step)
        {
            double weights = 0;
            for (int i = 0; i < n; i++)
            {
                if (!double.IsNaN(data[start + i]))
                    weights += window[i];
            }
            for (int k = 0; k < bins && weights > 0; k++)
            {
                double f = k / (n * dt), sr = 0, si = 0;
                for (int i = 0; i < n; i++)
                {
                    double x = data[start + i];
                    if (double.IsNaN(x))
                        continue;
                    double w = window[i] * x;
                    double angle = -2 * Math.PI * f * i * dt;
                    sr += w * Math.Cos(angle);
                    si += w * Math.Sin(angle);
                }
                // One-sided amplitude: both halves of the spectrum meet in every bin but DC and Nyquist.
                double scale = (k == 0 || 2 * k == n ? 1 : 2) / weights;
                sr *= scale;
                si *= scale;
                power[k] += sr * sr + si * si;
                re[k] += sr;
                im[k] += si;
            }
            segments++;
            if (settings.Method != WelchMethod)
                break;
        }

        if (segments == 0)
            throw new ArgumentException("The data is shorter than the analysed window.");
        var spectrum = NativeHeap.New<SpectrumAnalysis_native.FrequencySpectrum>();
        spectrum->Buffer.ItemSize = sizeof(SpectrumAnalysis_native.FrequencySpectrumElement);
        spectrum->Buffer.Count = bins;
        spectrum->Buffer.Items = NativeHeap.NewBytes((uint)(spectrum->Buffer.Count * spectrum->Buffer.ItemSize));
        var items = (SpectrumAnalysis_native.FrequencySpectrumElement*)spectrum->Buffer.Items;
        for (int k = 0; k < spectrum->Buffer.Count; k++)
        {
            items[k].Frequency = k / (n * dt);
            items[k].Amplitude = Math.Sqrt(power[k] / segments);
            items[k].Phase = Math.Atan2(im[k], re[k]);
        }
        return spectrum;
    }

    public static void slow_delete(SpectrumAnalysis_native.SpectrumAnalyzer* native)
    {
        NativeHeap.Delete(native);
    }
}

public static unsafe class AdvancedNdftAnalyzerNaive_API
{
    public static SpectrumAnalysis_native.AdvancedNdftAnalyzer* Create(int numberOfAnalyzedPhases)
    {
        var native = NativeHeap.New<SpectrumAnalysis_native.AdvancedNdftAnalyzer>();
        native->Base.NumberOfAnalyzedPhases = numberOfAnalyzedPhases;
        return native;
    }
}

public static unsafe class NdftAnalyzerNaive_API
{
    public static void slow_delete(SpectrumAnalysis_native.NdftAnalyzer* native)
    {
        NativeHeap.Delete(native);
    }
}

public static unsafe class FrequencySpectrumNaive_API
{
    /// <summary>A copy of each element, each its own block that its wrapper deletes.</summary>
    public static IntPtr[] getCollectionP(std.NativeBuffer* buffer)
    {
        var items = (SpectrumAnalysis_native.FrequencySpectrumElement*)buffer->Items;
        return Enumerable.Range(0, buffer->Count).Select(k =>
        {
            var copy = NativeHeap.New<SpectrumAnalysis_native.FrequencySpectrumElement>();
            *copy = items[k];
            return (IntPtr)copy;
        }).ToArray();
    }

    public static void slow_delete(SpectrumAnalysis_native.FrequencySpectrum* native)
    {
        NativeHeap.Delete(native);
    }
}

public static unsafe class FrequencySpectrumElementNaive_API
{
    public static void slow_delete(SpectrumAnalysis_native.FrequencySpectrumElement* native)
    {
        NativeHeap.Delete(native);
    }
}

public static unsafe class OptionalFrequencySpectrumElementNaive_API
{
    public static void slow_delete(SpectrumAnalysis_native.OptionalFrequencySpectrumElement* native)
    {
        NativeHeap.Delete(native);
    }
}
