/*
 * Ways to import measured data, named by pairs from start, end and frequency; conversions go
 * through DescriptionEnumConverter.
 */
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.UI.Windows
{
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum MeasuredDataImportType
    {
        [LocalizedDescription("mdStartAndEnd")]

        StartAndEnd,
        [LocalizedDescription("mdStartAndFrequency")]

        StartAndFrequency,
        [LocalizedDescription("mdEndAndFrequency")]
        EndAndFrequency,
    }
}
