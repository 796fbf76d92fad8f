/*
 * Two kinds of spectrum: spectral density or octave bands.
 */
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Windows;

public enum SpectrumType
{
    SpectralDensity, OctaveBandsSpectrum,
}
