/*
 * Supplies component-model attributes and boolean converters whose text comes from the LiveCamera
 * resources. The two attributes look up a resource key when they are constructed and pass the
 * resulting string to the standard Description and DisplayName attributes. Each converter hands
 * CustomBooleanConverter a fixed pair of resource labels.
 */
using System.ComponentModel;
using EvraRen.Domain.Cameras.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras
{
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The key is resolved once, at construction. A key missing from the resources makes
        /// GetString return null, so the description becomes null.
        /// </summary>
        public LocalizedDescriptionAttribute(string key) : base(LiveCamera.ResourceManager.GetString(key))
        {
        }
    }

    internal class LocalizedDisplayName : DisplayNameAttribute
    {
        public LocalizedDisplayName(string key) : base(LiveCamera.ResourceManager.GetString(key))
        {
        }
    }

    internal class ActiveInactiveBooleanConverter : CustomBooleanConverter
    {
        public ActiveInactiveBooleanConverter() : base(LiveCamera.activeStr, LiveCamera.inactiveStr)
        {
        }
    }

    internal class RisingFallingBooleanConverter : CustomBooleanConverter
    {
        public RisingFallingBooleanConverter() : base(LiveCamera.slaveCameraRisingEdgeStr, LiveCamera.slaveCameraFallingEdgeStr)
        {
        }
    }

    internal class InvertedNotInvertedBooleanConverter : CustomBooleanConverter
    {
        public InvertedNotInvertedBooleanConverter() : base(LiveCamera.invertedStr, LiveCamera.notInvertedStr)
        {
        }
    }
}
