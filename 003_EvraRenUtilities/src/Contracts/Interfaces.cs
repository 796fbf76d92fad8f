using System.IO;

namespace EvraRen.Utilities
{
    /// <summary>
    /// Settings kept by <see cref="DomainTools.SettingsLocator"/>.
    /// </summary>
    public interface ISettings
    {
    }

    /// <summary>
    /// Settings whose committed state is kept, so that changes against it can be notified.
    /// </summary>
    public interface ISettingsWithHistory : ISettings
    {
        ISettingsWithHistory Clone();

        void CompareAndNotifyChanges(object other);
    }

    public interface INumericOperations<T>
    {
        T Add(T val1, T val2);

        T Negate(T val1);

        T Halve(T val1);
    }

    /// <summary>
    /// Data that writes itself to and reads itself from a binary stream.
    /// </summary>
    public interface IBinaryExportable
    {
        void SaveData(BinaryWriter writer);

        void LoadData(BinaryReader reader, bool useLegacyFormat);
    }

    /// <summary>
    /// A named set of settings managed by <see cref="PresetManager{T}"/>.
    /// </summary>
    public interface IPreset
    {
        string Name { get; set; }

        void AssignFrom(IPreset preset);
    }
}
