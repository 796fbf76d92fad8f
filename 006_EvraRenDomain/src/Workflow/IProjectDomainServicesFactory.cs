/*
 * Builds project domain services in three ways: for a live project of a given type, from data
 * imported through a DataImporter with optional sensor data, or from a project file plus an XML
 * file. Live and imported creation share the settings and the camera selection.
 */
namespace EvraRen.Domain.Workflow
{
    using DataTypes;
    using DataTypes.Settings;
    using Repository;
    using Repository.Import;

    internal interface IProjectDomainServicesFactory
    {
        ProjectDomainServices CreateLive(string projectFilePath,
            PresentationSettings presentationSettings,
            ComputationSettings computationSettings,
            SceneSetup selectedCameras,
            ProjectType projectType);

        ProjectDomainServices CreateImported(string projectFilePath,
            PresentationSettings presentationSettings,
            ComputationSettings computationSettings,
            SceneSetup selectedCameras,
            DataImporter importer,
            bool importSensorDataIfAvailable);

        ProjectDomainServices CreateFromFile(string projectFilePath, string xmlFilePath);
    }
}
