using System.IO;
using System.Linq;
using EvraRen.Domain.DataTypes.ProjectInfo;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Dialogs
{
    /// <summary>
    /// Presenter for the copy-project dialog: offers only the choices that the open project allows,
    /// restores the last used choices and builds the copy information for the chosen frames.
    /// </summary>
    public class CopyProjectDialogPresenter : MasterViewProjectLifetimeAwarePresenter<ICopyProjectDialogView>
    {
        private readonly HiddenSettings _hiddenSettings = SettingsLocator.Instance.GetSettings<HiddenSettings>();

        protected CopyProjectDialogPresenter(EvraRenApplicationUiServices appServices, ICopyProjectDialogView view)
            : base(appServices, view)
        {
        }

        /// <summary>
        /// Folder of the open project; the dialog compares its chosen folder with it.
        /// </summary>
        public string ProjectDirPath => ProjectStorageOrNull?.FilePaths.ProjectDirPath;

        protected override void OnProjectOpened()
        {
            var projectStorage = ProjectStorageOrNull;
            MasterView.SetFileNameAndDir(projectStorage.FilePaths.ProjectFilePath);

            // Saving under another name keeps the frames and data, so an empty copy is not offered.
            if (MasterView.ForceCopyImagesAndData)
            {
                MasterView.DisableReuseNone();
            }

            // A calibration project records live images, so it needs the project's cameras.
            if (projectStorage.CameraSet == null)
            {
                MasterView.DisableCalibration();
            }

            if (projectStorage.IsEmpty)
            {
                MasterView.DisableReuseFrames();
            }

            if (!projectStorage.CheckRangeForComputedData(0, projectStorage.FrameStorage.Count - 1))
            {
                MasterView.DisableCopyData();
            }

            if (!File.Exists(projectStorage.FilePaths.NotesRtfFilePath))
            {
                MasterView.DisableCopyNotes();
            }

            // Restored last, so that no restored choice overrides a disabled one.
            var parameters = _hiddenSettings.CopyProjectParameters;
            MasterView.RestoreLastParameters(parameters.ReuseFramesOption, parameters.NValue, parameters.CopyImageFiles,
                parameters.CopyComputedData, parameters.CopyProjectNotes);
        }

        protected override void OnProjectClosing()
        {
        }

        /// <summary>
        /// Keeps the choices that were available in the dialog for its next opening; a null value
        /// leaves the stored choice as it was.
        /// </summary>
        public void StoreParameters(CopyProjectFrames? reuseFramesOption, int? nValue, bool? copyImageFiles,
            bool? copyComputedData, bool? copyProjectNotes)
        {
            var parameters = _hiddenSettings.CopyProjectParameters;
            parameters.ReuseFramesOption = reuseFramesOption ?? parameters.ReuseFramesOption;
            parameters.NValue = nValue ?? parameters.NValue;
            parameters.CopyImageFiles = copyImageFiles ?? parameters.CopyImageFiles;
            parameters.CopyComputedData = copyComputedData ?? parameters.CopyComputedData;
            parameters.CopyProjectNotes = copyProjectNotes ?? parameters.CopyProjectNotes;
        }

        public ICopyProjectInfo CopyProjectAsEmpty(string projectFilePath, bool isCalibrationProject, bool copyNotes)
        {
            return new EmptyProjectInfo(projectFilePath, isCalibrationProject, copyNotes);
        }

        /// <summary>
        /// Copies all frames of the project.
        /// </summary>
        public ICopyProjectInfo CopyProjectFromSelected(string projectFilePath, bool copyImages, bool copyComputedData,
            bool copyNotes)
        {
            return new ProjectInfoFromSelectedRange(projectFilePath, 0, ProjectStorageOrNull.FrameStorage.Count - 1,
                copyImages, copyComputedData, copyNotes);
        }

        public ICopyProjectInfo CopyProjectFromEveryNth(string projectFilePath, int nValue, bool copyImages,
            bool copyComputedData, bool copyNotes)
        {
            return new ProjectInfoFromEveryNthFrame(projectFilePath, nValue, ProjectStorageOrNull.FrameStorage.Count,
                copyImages, copyComputedData, copyNotes);
        }

        public ICopyProjectInfo CopyProjectFromFirstNOfEachBatch(string projectFilePath, int nValue, bool copyImages,
            bool copyComputedData, bool copyNotes)
        {
            var frameStorage = ProjectStorageOrNull.FrameStorage;
            var batchIndices = Enumerable.Range(0, frameStorage.Count)
                .Select(index => frameStorage.GetMeasuredData(index).BatchId)
                .ToArray();
            return new ProjectInfoFromFirstNOfBatch(projectFilePath, nValue, batchIndices, copyImages,
                copyComputedData, copyNotes);
        }
    }
}
