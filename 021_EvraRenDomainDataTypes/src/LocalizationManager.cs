using System;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
    internal static class LocalizationManager
    {
        internal static string GetLocalizedString(ResourceType type, string key)
        {
            switch (type)
            {
                case ResourceType.DataTypes:
                    return Properties.DataTypes.ResourceManager.GetString(key);
                case ResourceType.Settings:
                    return Properties.Settings.ResourceManager.GetString(key);
                default:
                    throw new InvalidOperationException("Invalid resource file type.");
            }
        }
    }
}
