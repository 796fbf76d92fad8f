/*
 * Keeps one process-wide list of graph presets, loaded when Instance is first used. The default
 * folder is read first and every preset loaded from it is marked read-only; then the custom folder
 * is added and the list is sorted by name. The public methods reject null and pass on to the base
 * add, update and delete logic. The overrides here send each file path to the custom folder and
 * skip saving read-only presets.
 */
using EvraRen.Domain.DataTypes.GraphPresets;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using System;
using System.IO;
using EvraRen.Domain.DataTypes;

namespace EvraRen.Presenter.Services
{
    public sealed class GraphPresetManager : PresetManager<GraphPreset>
    {
        private readonly string _customPresetsFolder;
        private readonly string _presetFileExtension;

        /// <summary>
        /// The static initializer runs the constructor, and with it the folder loading, once on
        /// first use of the class; an exception there surfaces as TypeInitializationException.
        /// </summary>
        public static GraphPresetManager Instance { get; } = new GraphPresetManager();

        private GraphPresetManager()
        {
            var filePaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            _customPresetsFolder = filePaths.GraphCustomPresetsFolder;
            _presetFileExtension = filePaths.GraphPresetFileExtension;
            LoadAllFromFolder(filePaths.GraphDefaultPresetsFolder, _presetFileExtension);
            // Marks only the presets loaded so far, so those from the custom folder stay editable.
            foreach (var preset in PresetList)
            {
                preset.IsReadOnly = true;
            }
            LoadAllFromFolder(_customPresetsFolder, _presetFileExtension);
            SortPresetsByName();
        }

        public void AddGraphPreset(GraphPreset preset)
        {
            if(preset == null)
            {
                throw new ArgumentNullException(nameof(preset));
            }
            AddPreset(preset);
        }

        public void UpdateAndSaveChangesIfEditable(GraphPreset originalPreset, GraphPreset newPreset)
        {
            if (originalPreset == null)
            {
                throw new ArgumentNullException(nameof(originalPreset));
            }
            if (newPreset == null)
            {
                throw new ArgumentNullException(nameof(newPreset));
            }
            UpdatePresetAndSave(originalPreset, newPreset);
        }

        public void DeleteGraphPreset(GraphPreset preset)
        {
            if(preset == null)
            {
                throw new ArgumentNullException(nameof(preset));
            }
            Delete(preset);
        }

        protected override string GetFilePath(GraphPreset preset)
        {
            if(preset == null)
            {
                throw new ArgumentNullException(nameof(preset));
            }
            if (String.IsNullOrEmpty(preset.Name))
            {
                throw new ArgumentException("Invalid preset name. Must not be empty.");
            }
            // The name goes through ReplaceInvalidCharacters and the dot before the extension is
            // inserted here; default presets also map into the custom folder.
            return Path.Combine(_customPresetsFolder, $"{preset.Name.ReplaceInvalidCharacters()}.{_presetFileExtension}");
        }

        protected override void SaveToFile(GraphPreset preset)
        {
            if(preset == null)
            {
                throw new ArgumentNullException(nameof(preset));
            }
            // Read-only presets are skipped without error, so defaults loaded at startup are never
            // written through this method.
            if (!preset.IsReadOnly)
            {
                base.SaveToFile(preset);
            }
        }
    }
}
