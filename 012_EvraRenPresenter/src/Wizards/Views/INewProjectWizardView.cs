/*
 * Declares the modal new-project wizard view and the kinds of project it can create. A presenter
 * sets the view up through Initialize with the open camera set, the project type, a heartbeat
 * provider and a message reporter. It then reads the user's choices and the selected camera
 * configurations. The view raises ReinitCamerasFromWizard to request camera reinitialization.
 */
using System;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Repository.Import;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Utilities;


namespace EvraRen.Presenter.Wizards.Views
{
    public interface INewProjectWizardView : IModalDialog
    {
        NewProjectType ProjectType { get; set; }

        ITimestampProvider TimestampSource { get; }

        bool IsLiveProject { get; }
        bool CopyImportedImages { get; }

        bool ImportSensorDataIfAvailable { get; }

        void Initialize(IOpenedCameraSet availableCameraSet, NewProjectType type,
            IHeartBeatProvider beatProvider, IMessageReporter messageReporter);
        SceneSetup GetSelectedCameraConfigs();
        event EventHandler ReinitCamerasFromWizard;
    }

    public enum NewProjectType
    {
        RealtimeMeasurement,
        RealtimeExtensometerCalibration,
        RealtimeThermalCalibration,
        FromExistingImages,
        FromExistingVideos,
        FromExistingProject,
        TestingMachineController
    }
}
