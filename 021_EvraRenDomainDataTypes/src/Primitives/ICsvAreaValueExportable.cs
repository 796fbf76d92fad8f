using System.Collections.Generic;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Interface for Primitives that export parts of the later graph CSV file into their own measurements file.
    /// </summary>
    public interface ICsvAreaValueExportable
    {
        /// <summary>
        /// Extract values describing own Primitive and measurement data; null values are exported as empty cells.
        /// </summary>
        /// <param name="extractXyCoordinates">True if the Primitives X and Y coordinates and rotations should be included.</param>
        /// <param name="extractZCoordinate">True if all available Z coordinate values should be included.</param>
        /// <param name="extractedDataOrNull">A collection of selected averages, or null if no such data should be exported.</param>
        /// <param name="decimalFormat">Format string to use for value conversion to culture-invariant strings.</param>
        IEnumerable<IEnumerable<string>> ExtractCsvValues(
            bool extractXyCoordinates,
            bool extractZCoordinate,
            ICollection<GraphDataValueType> extractedDataOrNull,
            string decimalFormat
            );
    }
}
