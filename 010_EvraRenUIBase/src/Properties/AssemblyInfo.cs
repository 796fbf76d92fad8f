using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EvraRen.UI.Base.Tests")]
