using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EvraRen.Domain.Cameras.Tests")]
