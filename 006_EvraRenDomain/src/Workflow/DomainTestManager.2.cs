namespace EvraRen.Domain.Workflow 
{
    using System.Timers;
    using Calibrations;
    using Cameras;
    using Cameras.CameraTypes;
    using Computation.Computers;
    using Computation.Trackers;
    using DataTypes;
    using DataTypes.Geometry;
    using DataTypes.Primitives;
    using DataTypes.RegionsOfInterest;
    using DataTypes.Settings;
    using DataTypes.TrackedData;
    using HwDevices;
    using HwDevices.DI.CameraDevices;
    using Repository;
    using Repository.Scenes;
    using Tester;
    using Utilities;
    using TrackerType = Computation.Trackers.TrackerType;
    using Task = System.Threading.Tasks.Task;


    public enum DomainTestState
    {
        TestStarting,

        TestInitialized,

        TestPaused,

        TestResuming,

        TestStopping,

        TestStopped,

        RecomputeStarting,

        RecomputeStopping,

        RecomputeStopped,
    }

    public interface IDomainProjectLifetimeEventListener
    {
        void OnProjectOpened(ProjectDomainServices services);

        void OnProjectClosing(ProjectDomainServices services);
    }
}
