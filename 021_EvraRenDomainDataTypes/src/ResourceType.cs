/*
 * Selects which resource set, DataTypes or Settings, a localized description key is read from.
 */
namespace EvraRen.Domain.DataTypes
{
    public enum ResourceType
    {
        DataTypes,
        Settings
    }
}
