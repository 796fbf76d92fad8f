/*
 * Declares two project manager contracts: a full one that saves, closes and opens projects, and a
 * read-only one limited to closing and opening.
 */
namespace EvraRen.Domain.Workflow
{
    using EvraRen.Domain.Calibrations;
    using EvraRen.Domain.Cameras;
    using EvraRen.Domain.Cameras.CameraTypes;
    using EvraRen.Domain.Computation;
    using EvraRen.Domain.Computation.Computers;
    using EvraRen.Domain.DataTypes;
    using EvraRen.Domain.DataTypes.GraphData;
    using EvraRen.Domain.DataTypes.Settings;
    using EvraRen.Domain.DataTypes.TrackedData;
    using EvraRen.Domain.HwDevices;
    using EvraRen.Domain.Repository;
    using EvraRen.Domain.Repository.Import;
    using EvraRen.Domain.Repository.Scenes;
    using EvraRen.Utilities;

    public interface IDomainProjectManager
    {
        string SaveProjectIfAny();

        void CloseProjectIfAny();

        void OpenProject(string projectPath);
    }

    /// <summary>
    /// Has no save method, so code holding only this interface cannot write the project.
    /// </summary>
    public interface IReadOnlyDomainProjectManager
    {
        void CloseProjectIfAny();

        void OpenProject(string projectPath);
    }
}
