/*
 * Holds read-write camera UI parameters; ICameraStorage inherits it.
 */
namespace EvraRen.Domain.Repository
{
    using DataTypes;

    public interface IUiParametersStorage
    {
        CameraUiParameters UiParameters { get; set; }
    }
}
