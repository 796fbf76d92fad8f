/*
 * Start and end indices of the measured data range and of the imported data range.
 */
namespace EvraRen.Domain.Repository.Import
{
    public struct MeasuredDataImportParams
    {
        public int MeasuredDataStartIndex;

        public int MeasuredDataEndIndex;

        public int ImportedDataStartIndex;

        public int ImportedDataEndIndex;
    }
}
