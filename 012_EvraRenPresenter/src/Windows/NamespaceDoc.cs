using System.Runtime.CompilerServices;


[assembly: InternalsVisibleTo("AutomatedTests.Core")]

namespace EvraRen.Presenter.Windows;
