using System;

namespace EvraRen.LicenseManager
{
    /// <summary>
    /// A clock that the user cannot set back (the licence key's own); null when it has no time.
    /// </summary>
    public interface ITamperproofTimeProvider
    {
        DateTime? GetTamperproofTime();
    }
}
