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
                    return ProjectType.ExtensometerCalibration;
                case NewProjectType.RealtimeThermalCalibration:
                    return ProjectType.ThermalCalibration;
                // Any wizard choice without its own case, including values added to the enum
                // later, maps to a measurement project.
                default:
                    return ProjectType.Measurement;
            }
        }
    }
}
