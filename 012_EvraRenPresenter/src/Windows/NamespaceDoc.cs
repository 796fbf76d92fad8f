using System.Runtime.CompilerServices;


[assembly: InternalsVisibleTo("AutomatedTests.Core")]
// ToolsPresenter stands in EvraRen.UI (it holds a UI overlay) and reads the presenter strings.
[assembly: InternalsVisibleTo("EvraRen.UI")]

namespace EvraRen.Presenter.Windows;
