using System.Collections.Generic;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Notifies which property changed by a value of <typeparamref name="T"/> instead of a string.
    /// </summary>
    public delegate void TypeSafePropertyChangedEventHandler<in T>(object sender, T propertyName);

    public interface ITypeSafePropertyChanged<T>
    {
        event TypeSafePropertyChangedEventHandler<T> PropertyChanged;
    }

    /// <summary>
    /// Data that exports itself as CSV columns.
    /// </summary>
    public interface ICsvExportable
    {
        IEnumerable<string> ExtractCsvHeaders();

        IEnumerable<string> ExtractCsvValues(string decimalFormat);
    }
}
