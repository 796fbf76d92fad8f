using System.Reflection;

// The colour setup picks the edition's built-in themes by the title of the loaded licensing assembly.
[assembly: AssemblyTitle("Licensing.EvraRen")]
