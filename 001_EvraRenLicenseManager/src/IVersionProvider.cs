using System;

namespace EvraRen.LicenseManager
{
    /// <summary>
    /// Supplies the application version a licence is checked against; without one the entry
    /// assembly's version is used.
    /// </summary>
    public interface IVersionProvider
    {
        Version GetVersion();
    }
}
