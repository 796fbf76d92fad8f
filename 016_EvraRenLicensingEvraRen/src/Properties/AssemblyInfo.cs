using System.Reflection;

// The edition's title, by which the colour setup finds the edition that is loaded (ColorSetupFactory.IsLibraryUsed) and
// picks its themes.
[assembly: AssemblyTitle("Licensing.EvraRen")]
