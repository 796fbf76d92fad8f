using System.Runtime.CompilerServices;

// The part's tests build licences in a temporary folder through the internal factory methods.
[assembly: InternalsVisibleTo("EvraRen.LicenseManager.Tests")]
