/*
 * Keeps the value filters loaded from the filter folder, saves and deletes them through the base
 * preset manager, and records which are active in the hidden settings. Each add, update, delete or
 * activity change invalidates the project's external graph data. As the ValueFilters data
 * provider, it concatenates the filtered units of every active filter for a frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Computation.Filtering
{
    public class ValueFilteringManager : PresetActivityManager<ValueFilter>, IExternalGraphDataProvider
    {
        private readonly string _filterFileExtension;
        private readonly ProjectStorage _projectStorage;
        private readonly string _valueFiltersFolder;

        internal ValueFilteringManager(ProjectStorage projectStorage, ILicenseMapper licenseMapper)
        {
            _projectStorage = projectStorage;
            var paths = new AppFilePaths(licenseMapper);
            _valueFiltersFolder = paths.ValueFiltersFolder;
            _filterFileExtension = paths.ValueFilterFileExtension;

            LoadAllFromFolder(_valueFiltersFolder, _filterFileExtension);
        }

        public void AddFilter(ValueFilter filter)
        {
            // The manager must be set before IsActive, whose setter writes through it; indices are
            // resolved before the filter first produces data.
            filter.SetManager(this);
            filter.IsActive = true;
            filter.UpdateIndices(_projectStorage);
            _projectStorage.InvalidateExternalGraphData();

            AddPreset(filter);
        }

        public void UpdateFilter(ValueFilter originalFilter, ValueFilter newFilter)
        {
            // Indices are resolved on the new filter, since the original is replaced by it.
            newFilter.UpdateIndices(_projectStorage);
            _projectStorage.InvalidateExternalGraphData();
            UpdatePresetAndSave(originalFilter, newFilter);
        }

        public void DeleteFilter(ValueFilter preset)
        {
            _projectStorage.InvalidateExternalGraphData();
            Delete(preset);
        }

        protected override string GetFilePath(ValueFilter filter)
        {
            // The name becomes the file name, with invalid path characters replaced.
            if (string.IsNullOrEmpty(filter.Name))
            {
                throw new ArgumentException("Invalid filter name. Must not be empty.");
            }

            return Path.Combine(
                _valueFiltersFolder,
                $"{filter.Name.ReplaceInvalidCharacters()}.{_filterFileExtension}");
        }

        public override ValueFilter LoadFromFile(string filePath)
        {
            var filter = base.LoadFromFile(filePath);
            if (filter is not null)
            {
                filter.SetManager(this);
                // Name isn't serialized, so it is restored from the file name.
                filter.Name = Path.GetFileNameWithoutExtension(filePath);
            }

            return filter;
        }

        public void SetPresetNameAsActiveWithNotification(string filterName, bool activeNotInactive)
        {
            SetPresetNameAsActive(filterName, activeNotInactive);
            _projectStorage.InvalidateExternalGraphData();
            OnPresetChanged();
        }

        protected override ICollection<string> GetActivePresetNames() => SettingsLocator.Instance.GetSettings<HiddenSettings>().ActiveFilterNames;

        #region IExternalGraphDataProvider implementation

        public ExternalDataBackstopType AssociatedBackstopType => ExternalDataBackstopType.ValueFilters;

        /// <summary>
        /// A reference request is passed to each filter as frame -1, which returns unfiltered
        /// values; the output follows the order of the active presets.
        /// </summary>
        public IReadOnlyList<GraphDataUnitBase> GetGraphData(int frameIndex, bool isReference) => GetActivePresets().SelectMany(item => item.GetGraphData(_projectStorage, isReference ? -1 : frameIndex)).ToArray();

        #endregion IExternalGraphDataProvider implementation

        /// <summary>
        /// Re-resolves indices for every preset, active or not.
        /// </summary>
        public void UpdateSourceGraphDataIndices() => Presets.ForEach(item => item.UpdateIndices(_projectStorage));
    }
}
