/*
 * Three service states; Stopped, being first, is the default value 0.
 */
namespace EvraRen.Domain.DataTypes.IO
{
    public enum ServiceState
    {
        Stopped,
        Running,
        Error
    }
}
