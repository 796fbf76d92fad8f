using System.Reflection;

// The edition is told by this title: the colour setup (part 013) offers the edition's themes when an assembly titled
// "Licensing.EvraRen" is loaded.
[assembly: AssemblyTitle("Licensing.EvraRen")]
