using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Utilities
{
    /// <summary>
    ///     Class used to manage presets, in which is possible to activate / deactivate individual presets.
    /// </summary>
    /// <typeparam name="T">Type of presets. Must inherit <see cref="IPreset"/>.</typeparam>
    public abstract class PresetActivityManager<T>: PresetManager<T>, IActivityPresetManager 
        where T: class, IPreset
    {

        /// <summary>
        ///     Gets collection containing active preset names.
        /// </summary>
        /// <returns>Collection of active preset names.</returns>
        protected abstract ICollection<string> GetActivePresetNames(); 

        /// <summary>
        ///     Checks if preset is active.
        /// </summary>
        /// <param name="name">Name to check if is marked as active.</param>
        /// <returns><c>True</c> if preset is active, else <c>false</c>.</returns>
        public bool IsPresetNameActive(string name)
        {
            // Matching uses the collection's own comparer, not the case-insensitive rule that
            // PresetManager applies to names.
            var activeList = GetActivePresetNames();

            return activeList.Contains(name);
        }

        /// <summary>
        ///     Sets preset as active or inactive.
        /// </summary>
        /// <param name="name">Name of preset to set active or inactive.</param>
        /// <param name="activeNotDeactive"><c>True</c> to set active, <c>False</c> to deactive.</param>
        public void SetPresetNameAsActive(string name, bool activeNotDeactive)
        {
            // GetActivePresetNames must return the stored collection itself, or these changes are
            // lost. Duplicates and letter case follow that collection's rules. PresetsChanged is
            // not raised.
            var activeList = GetActivePresetNames();
            if (activeNotDeactive) activeList.Add(name);
            else activeList.Remove(name);
        }

        /// <summary>
        ///     Gets only active presets.
        /// </summary>
        /// <returns>Array containing active presets.</returns>
        protected T[] GetActivePresets()
        {
            // Fetches the active names once per preset, and the result follows PresetList's
            // current order.
            return PresetList.Where(preset => IsPresetNameActive(preset.Name)).ToArray();
        }
    }

    /// <summary>
    ///     Interface for <see cref="PresetActivityManager{T}"/>.
    /// </summary>
    public interface IActivityPresetManager
    {
        /// <summary>
        ///     Checks if preset is active.
        /// </summary>
        /// <param name="name">Name to check if is marked as active.</param>
        /// <returns><c>True</c> if preset is active, else <c>false</c>.</returns>
        bool IsPresetNameActive(string name);

        /// <summary>
        ///     Sets preset as active or inactive.
        /// </summary>
        /// <param name="name">Name of preset to set active or inactive.</param>
        /// <param name="activeNotDeactive"><c>True</c> to set active, <c>False</c> to deactive.</param>
        void SetPresetNameAsActive(string name, bool activeNotDeactive);
    }
}
