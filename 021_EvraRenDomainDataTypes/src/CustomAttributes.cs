using System.ComponentModel;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        public LocalizedDescriptionAttribute(ResourceType type, string key) :
            base(
                LocalizationManager.GetLocalizedString(type, key))
        {
        }
    }

    internal class LocalizedDisplayName : DisplayNameAttribute
    {
        public LocalizedDisplayName(ResourceType type, string key) : base(LocalizationManager.GetLocalizedString(type, key))
        {
        }
    }

    internal class ActiveInactiveBooleanConverter : CustomBooleanConverter
    {
        public ActiveInactiveBooleanConverter() : base(Properties.DataTypes.active, Properties.DataTypes.inactive)
        {
        }
    }
}
