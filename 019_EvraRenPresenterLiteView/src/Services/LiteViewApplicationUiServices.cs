/*
 * Builds LiteView's application services. It passes the view factory, message reporter and I/O
 * service parameters to the shared base, together with LiteView's project manager factory, an API
 * server factory and a generated method for showing camera configuration.
 */
using EvraRen.Presenter.Base.Services;
using LiteView = EvraRen.Presenter.LiteView;
using EvraRen.Presenter.LiteView.Services;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Utilities.DomainTools;
using EvraRen.Presenter.Dialogs.Views;


namespace EvraRen.Presenter.LiteView.Services
{
    /// <summary>
    /// Class containing interface to view-level services that are 
    /// independent on project instance, e.g. timing and sound services.
    /// </summary>
    public class LiteViewApplicationUiServices : LiveApplicationUiServicesBase
    {
        public LiteViewApplicationUiServices(IViewFactory viewFactory, IMessageReporter messageReporter,
                                IOServiceParameters ioServiceParams)
            : base(viewFactory, messageReporter, null, ioServiceParams,
                   new UiProjectManagerFactory(), new ApiServerFactory(),
                   ChronosCameraConfigurationViewTools.GenerateShowChronosCameraConfigurationMethod(viewFactory))
        {

        }

        /// <summary>
        /// UiProjectManagerFactory, passed above, only creates LiteViewUiProjectManager instances.
        /// A manager of any other type would make this cast throw InvalidCastException.
        /// </summary>
        public LiteViewUiProjectManager ProjectManager => (LiteViewUiProjectManager)((IApplicationUiServices)this).ProjectManager;
    }
}
