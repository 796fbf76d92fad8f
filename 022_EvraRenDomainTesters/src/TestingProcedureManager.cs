using System;
using System.IO;
using System.Linq;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Testing procedure manager class.
    /// </summary>
    public class TestingProcedureManager : PresetManager<TestingProcedure>
    {
        #region Singleton management

        /// <summary>
        /// The private constructor forces all access through Instance.
        /// </summary>
        private TestingProcedureManager()
        {
        }

        /// <summary>
        /// Gets the singleton instance of this class.
        /// </summary>
        public static TestingProcedureManager Instance { get; } = new TestingProcedureManager();

        #endregion //Singleton management

        #region Public functions

        /// <summary>
        /// Initialize with a specific folder.
        /// </summary>
        /// <param name="procedureFolder">procedure folder.</param>
        /// <param name="fileExtension">file extension of procedure file.</param>
        /// <param name="lastActiveProcedureName">last active procedure name.</param>
        public void Initialize(
            string procedureFolder,
            string fileExtension,
            string lastActiveProcedureName)
        {
            // All three arguments are required; an empty string is rejected just like null.
            if (string.IsNullOrEmpty(procedureFolder))
            {
                throw new ArgumentNullException(nameof(procedureFolder));
            }

            if (string.IsNullOrEmpty(fileExtension))
            {
                throw new ArgumentNullException(nameof(fileExtension));
            }

            if (string.IsNullOrEmpty(lastActiveProcedureName))
            {
                throw new ArgumentNullException(nameof(lastActiveProcedureName));
            }

            _procedureFolder = procedureFolder;
            _procedureFileExtension = fileExtension;
            // The folder and extension must be stored first, because GetFilePath reads them for
            // every file operation that follows.
            LoadAllFromFolder(_procedureFolder, _procedureFileExtension);

            // Runs after loading, since selection searches the list that was just loaded.
            SelectActiveProcedure(lastActiveProcedureName);
        }

        /// <summary>
        /// Add procedure.
        /// </summary>
        /// <param name="procedure">New procedure.</param>
        public void AddTestingProcedure(TestingProcedure procedure)
        {
            if (procedure == null)
            {
                throw new ArgumentNullException(nameof(procedure));
            }

            AddPreset(procedure);
        }

        /// <summary>
        /// Delete an existing procedure.
        /// </summary>
        /// <param name="procedure">procedure.</param>
        public void DeleteTestingProcedure(TestingProcedure procedure)
        {
            if (procedure == null)
            {
                throw new ArgumentNullException(nameof(procedure));
            }

            Delete(procedure);
        }

        /// <summary>
        /// Update and save an existing procedure.
        /// </summary>
        /// <param name="originalProcedure">name of the procedure to save.</param>
        /// <param name="newProcedure">parameters of the procedure to save.</param>
        public void UpdateAndSaveTestingProcedure(TestingProcedure originalProcedure, TestingProcedure newProcedure)
        {
            if (originalProcedure == null)
            {
                throw new ArgumentNullException(nameof(originalProcedure));
            }

            if (newProcedure == null)
            {
                throw new ArgumentNullException(nameof(newProcedure));
            }

            UpdatePresetAndSave(originalProcedure, newProcedure);
        }

        /// <summary>
        /// Has procedure with a specific unique name.
        /// </summary>
        /// <param name="newName">unique name to check.</param>
        /// <param name="originalProcedure">original procedure.</param>
        /// <returns>True if there is an existing unique name.</returns>
        public bool HasUniqueName(string newName, TestingProcedure originalProcedure)
        {
            // Names are compared case-insensitively, so "Test" and "test" clash. Returns false
            // when another procedure already uses the name; passing the procedure being renamed
            // excludes it by reference, so it can keep its own name.
            foreach (var procedure in PresetList)
            {
                if (!ReferenceEquals(procedure, originalProcedure)
                    && procedure.Name.Equals(newName, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the full file path (folder and filename)  for a specific procedure.
        /// </summary>
        /// <param name="procedure">testing procedure.</param>
        /// <returns>full file path.</returns>
        protected override string GetFilePath(TestingProcedure procedure)
        {
            // The procedure name becomes the file name, so it must not be empty. For example, a
            // procedure named "Tensile" with extension "xml" maps to the file Tensile.xml in the
            // procedure folder.
            if (string.IsNullOrEmpty(procedure.Name))
            {
                throw new ArgumentException("Invalid procedure name. Must not be empty.");
            }

            return Path.Combine(_procedureFolder, $"{procedure.Name}.{_procedureFileExtension}");
        }

        #endregion //Public functions

        #region Properties

        /// <summary>
        /// Gets or sets the active testing procedure.
        /// </summary>
        public TestingProcedure ActiveProcedure
        {
            get
            {
                return _activeProcedure;
            }

            // Raises the change event on every assignment, even when the same procedure is
            // assigned again, and also when null is assigned.
            set
            {
                _activeProcedure = value;
                OnPresetChanged();
            }
        }

        #endregion //Properties

        #region Private functions

        /// <summary>
        /// When nothing matches, ActiveProcedure is briefly null and the change event fires twice.
        /// </summary>
        private void SelectActiveProcedure(string lastActiveProcedureName)
        {
            // Set the active procedure: Either the one which was previously selected or the first one in the list
            ActiveProcedure = PresetList.FirstOrDefault(item =>
                item.Name.Equals(lastActiveProcedureName, StringComparison.OrdinalIgnoreCase));

            if (ActiveProcedure == null)
            {
                // procedure might be missing if the last active session has been deleted:
                // create a default procedure instance without saving it
                ActiveProcedure = new TestingProcedure();
                // The default procedure is added to the list but not saved, so it exists only in
                // memory until it is saved explicitly.
                PresetList.Add(ActiveProcedure);
            }
        }

        #endregion //Private functions

        #region Private data members

        private string _procedureFileExtension;
        private string _procedureFolder;
        private TestingProcedure _activeProcedure;

        #endregion //Private data members
    }
}
