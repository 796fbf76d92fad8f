/*
 * Video formats offered for saving, each labeled with Description text that the enum's type
 * converter is attached to handle.
 */
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.DataTypes
{
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum SaveVideoFormat
    {
        #region Lower-case format designators could be recognized as codecs

        [Description("YUV420")]
        Yuv420,

        [Description("Motion JPEG")]
        MotionJpeg

        #endregion
    }
}
