namespace EvraRen.Domain.Repository
{
    using EvraRen.Utilities;

    /// <summary>
    /// A preset whose active state is kept by name in the preset manager that it is handed.
    /// </summary>
    public interface IManagedPreset : IPreset
    {
        bool IsActive { get; }

        void SetManager(IActivityPresetManager manager);
    }
}
