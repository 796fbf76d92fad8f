using EvraRen.Presenter.Provider;

namespace EvraRen.Presenter.Base
{
    /// <summary>
    /// Interface Defining the View. It contains the general operations performed by all Views
    /// </summary>
    public interface IView : IServiceProvider
    {
        /// <summary>
        /// Equivalent to Control.Enabled in WinForms
        /// </summary>
        bool Enabled { get; set; }

        /// <summary>
        /// Retrieves the <see cref="ICursorManager"/> associated with this view.
        /// </summary>
        ICursorManager CursorManager { get; }

        /// <summary>
        /// This file has no using System, so IServiceProvider resolves to a project type rather
        /// than System.IServiceProvider.
        /// </summary>
        IServiceProvider CustomServiceProvider { get; set; }
    }
}
