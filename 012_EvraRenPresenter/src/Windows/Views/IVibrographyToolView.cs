/*
 * Declares what a presenter can ask of the vibrography tool, a view shown as a modal dialog. The
 * presenter sets graph parameters, fills the series selector, adds or updates FFT and spectral
 * results, shows signal info and controls subset selection. The presenter reads back the subset
 * size.
 */
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Vibrography;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Windows.Views
{
    /// <summary>
    /// Interface of the Vibrography Tool (used for <see href="http://en.wikipedia.org/wiki/Dependency_injection">Dependency Injection</see>).
    /// </summary>
    public interface IVibrographyToolView : IModalDialog
    {
        int SubsetSize { get; }

        void SetGraphParameters(GraphParameters parameters, double lowestDecibelValue);

        void AddGraphSeriesSelectorItems(GraphDataUnitBase[] dataUnits);
        void SelectFirstGraphSeriesIfNotSelected();

        void AddVibrographyData(FftResults data);
        void AddVibrographyData(SpectralResults data, bool isOctaveBandsSpectrum);
        void UpdateVibrographyData(FftResults data);

        /// <summary>
        /// The presenter passes the frame or batch count together with where the sub-range starts
        /// and its direction.
        /// </summary>
        void RefreshSubsetSelection(int frameOrBatchCount, int subRangeStart, bool subRangeBackwards);

        void DisplaySignalInfo(SignalInfoResults info, bool areAverages);

        void DisableSubsetAnalysis();
    }
}
