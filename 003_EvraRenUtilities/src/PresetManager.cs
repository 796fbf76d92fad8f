using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace EvraRen.Utilities
{
    /// <summary>
    ///     Generic class to manage and store settings in presets.
    /// </summary>
    /// <typeparam name="T">Type of presets. Must inherit <see cref="IPreset"/>.</typeparam>
    public abstract class PresetManager<T> where T: class, IPreset
    {
        /// <summary>
        ///     Gets read-only List of presets.
        /// </summary>
        public ReadOnlyCollection<T> Presets => PresetList.AsReadOnly();

        #region events

        /// <summary>
        ///     Event invoked when presets are changed.
        /// </summary>
        public event EventHandler PresetsChanged;

        protected void OnPresetChanged()
        {
            PresetsChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        ///     Loads preset from file. If file is invalid, null is returned.
        /// </summary>
        /// <param name="filePath">Path to preset file.</param>
        /// <returns>Loaded preset or null.</returns>
        public virtual T LoadFromFile(string filePath)
        {
            // An empty path also throws ArgumentNullException. Any failure while reading or
            // deserializing is swallowed and yields null.
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException();

            try
            {
                return ObjectSerializer<T>.DeserializeFromFile(filePath, false);
            }
            catch (Exception)
            {
                //ignored
            }

            return null;
        }

        /// <summary>
        ///     Adds preset to presets and saves it to file.
        /// </summary>
        /// <param name="preset">Instance of preset class.</param>
        protected void AddPreset(T preset)
        {
            if (preset == null) throw new ArgumentNullException();

            // Renamed before adding so the new preset is not compared with itself. It is saved
            // before sorting and notifying, so listeners see the file already written.
            preset.Name = GetUniqueName(preset.Name);
            PresetList.Add(preset);
            SaveToFile(preset);

            SortPresetsByName();
            OnPresetChanged();
        }

        /// <summary>
        ///     Updates preset at presets and saves it to file.
        /// </summary>
        /// <param name="originalPreset">Original instance of preset that is in <see cref="PresetList"/>.</param>
        /// <param name="newPreset">respective preset containing updated values.</param>
        protected void UpdatePresetAndSave(T originalPreset, T newPreset)
        {
            if (originalPreset == null) throw new ArgumentNullException(nameof(originalPreset));
            if (newPreset == null) throw new ArgumentNullException(nameof(newPreset));
            if (PresetList.IndexOf(originalPreset) == -1) throw new ArgumentException("originalPreset is not in preset list.");
            if (string.IsNullOrWhiteSpace(newPreset.Name)) throw new ArgumentException("Invalid preset name. Must not be empty.");

            // check for name change - old preset file needs to be removed if so
            if (newPreset.Name != originalPreset.Name)
            {
                FileManager.DeleteFile(GetFilePath(originalPreset));

                newPreset.Name = GetUniqueName(newPreset.Name);
            }

            // Values go into the instance already in the list, so references to it stay valid.
            originalPreset.AssignFrom(newPreset);
            SaveToFile(originalPreset);

            SortPresetsByName();
            OnPresetChanged();
        }
        
        /// <summary>
        ///     Gets file path to specified preset.
        /// </summary>
        /// <param name="preset">Instance of preset.</param>
        /// <returns>Preset file path.</returns>
        protected abstract string GetFilePath(T preset);

        /// <summary>
        ///     Removes preset.
        /// </summary>
        /// <param name="preset">Preset instance to remove.</param>
        protected void Delete(T preset)
        {
            if (preset == null) throw new ArgumentNullException();

            // Removal keeps the list ordered, so no re-sort is needed.
            PresetList.Remove(preset);
            FileManager.DeleteFile(GetFilePath(preset));

            OnPresetChanged();
        }

        /// <summary>
        ///     Registers reserved preset name (name cannot match one of these names).
        /// </summary>
        /// <param name="reservedName"></param>
        public void SetReservedPresetName(string reservedName)
        {
            _reservedNames.Add(reservedName);
        }

        /// <summary>
        ///     Loads all presets from folder.
        /// </summary>
        /// <param name="folderPath">Path to folder.</param>
        /// <param name="fileExtension">File extension of preset files.</param>
        protected void LoadAllFromFolder(string folderPath, string fileExtension)
        {
            if (string.IsNullOrEmpty(folderPath)) throw new ArgumentException("foldPath cannot be empty.");
            if (string.IsNullOrEmpty(fileExtension)) throw new ArgumentException("fileExtension cannot be empty.");

            var filePaths = FileManager.GetFilesInDirectoryByExtension(folderPath, fileExtension);
            foreach (string filePath in filePaths)
            {
                var preset = LoadFromFile(filePath);
                // Invalid files are skipped. Of presets sharing a name, ignoring case, the first
                // enumerated wins. Reserved names are not checked here, and the list is neither
                // sorted nor announced.
                if (preset != null && FindPresetByName(preset.Name) == null)
                    PresetList.Add(preset);
            }
        }

        /// <summary>
        ///     Saves preset to file.
        /// </summary>
        /// <param name="preset">Instance of preset that will be saved to file.</param>
        protected virtual void SaveToFile(T preset)
        {
            if (preset==null) throw new ArgumentNullException();

            ObjectSerializer<T>.Serialize(GetFilePath(preset), preset, false);
        }


        private T FindPresetByName(string name)
        {
            // Case-insensitive ordinal match. A null name throws NullReferenceException.
            return PresetList.FirstOrDefault(item => name.Equals(item.Name, StringComparison.OrdinalIgnoreCase));
        }

        private string GetUniqueName(string name)
        {
            string uniqueName = name;
            int i = 0;
            // The counter is appended to the original name, so "A" becomes "A(1)", then "A(2)",
            // never "A(1)(1)".
            while (FindPresetByName(uniqueName) != null || IsReservedName(uniqueName))
            {
                uniqueName = name + "(" + (++i) + ")";
            }

            return uniqueName;
        }

        protected virtual void SortPresetsByName()
        {
            // Replaces PresetList with a new list, so a collection obtained earlier from Presets
            // keeps the old content. OrderBy is stable and uses the default culture-sensitive
            // string comparer.
            PresetList = PresetList.OrderBy(preset => preset.Name).ToList();
        }

        private bool IsReservedName(string name)
        {
            // Names are stored in a case-sensitive HashSet but matched ignoring case by a linear
            // scan.
            return _reservedNames.Any(item => item.Equals(name, StringComparison.OrdinalIgnoreCase));
        }


        #region fields and properties

        /// <summary>
        ///     Gets internal list of presets.
        /// </summary>
        protected List<T> PresetList = new List<T>();

        /// <summary>
        ///     Hashset of reserved names that presets cannot match.
        /// </summary>
        private readonly HashSet<string> _reservedNames = new HashSet<string>();

        #endregion
    }
}
