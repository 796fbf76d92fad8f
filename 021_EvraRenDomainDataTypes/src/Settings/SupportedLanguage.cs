/*
 * Each language's Description is its own name in its own script, a fixed literal rather than a
 * resource key; English is 0 and the default.
 */
using System.ComponentModel;

namespace EvraRen.Domain.DataTypes.Settings
{
    public enum SupportedLanguage
    {
        [Description("English")]
        English,
        [Description("Čeština")]
        Czech,
        [Description("Polski")]
        Polish,
        [Description("Deutsch")]
        German,
        [Description("简体中文")]
        Chinese,
        [Description("한국어")]
        Korean,
        [Description("日本語")]
        Japanese,
    }
}
