using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EvraRen.Domain.Tests")]
