// Stand-in for EvraRenApiSdk (the maker's API server library, not served): its version, which the server reports
// to clients as APIVERSION.
using System.Reflection;

[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
