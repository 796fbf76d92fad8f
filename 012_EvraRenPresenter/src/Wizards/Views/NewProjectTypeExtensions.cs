using EvraRen.Domain.Repository;

namespace EvraRen.Presenter.Wizards.Views
{
    public static class NewProjectTypeExtensions
    {
        public static ProjectType ToDomainType(this NewProjectType projectType)
        {
            switch (projectType)
            {
                case NewProjectType.RealtimeExtensometerCalibration:
                    return ProjectType.RealtimeExtensometerCalibration;
                case NewProjectType.RealtimeThermalCalibration:
                    return ProjectType.RealtimeThermalCalibration;
                // Any wizard choice without its own case, including values added to the enum
                // later, maps to plain realtime calibration.
                default:
                    return ProjectType.RealtimeCalibration;
            }
        }
    }
}
