using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("EvraRen.Domain.Tests")]
[assembly: InternalsVisibleTo("EvraRen.Presenter.Base.Tests")]
[assembly: InternalsVisibleTo("EvraRen.Presenter.Tests")]
[assembly: InternalsVisibleTo("EvraRen.Presenter.FlcAnalysis.Tests")]
[assembly: InternalsVisibleTo("EvraRen.Presenter.LiteView.Tests")]
[assembly: InternalsVisibleTo("EvraRen.UI.Base.Tests")]
[assembly: InternalsVisibleTo("EvraRen.UI.Tests")]
[assembly: InternalsVisibleTo("EvraRen.FlcAnalysis.Tests")]
[assembly: InternalsVisibleTo("EvraRen.UI.LiteView.Tests")]
