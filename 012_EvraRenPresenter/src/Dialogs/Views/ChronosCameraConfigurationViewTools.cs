/*
 * Builds a ChronosShowDialogMethod delegate that shows the camera configuration dialog modally,
 * owned by the first application main window. The dialog is preloaded with the model, the serial
 * number and the passed resolution. The delegate returns the edited resolution on OK and null
 * otherwise.
 */
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Dialogs.Views
{
    public static class ChronosCameraConfigurationViewTools
    {
        public static ChronosShowDialogMethod GenerateShowChronosCameraConfigurationMethod(
            IViewFactory viewFactory)
        {
            return (resolution, model, serialNumber) =>
            {
                // Looked up each time the delegate runs, and throws if no main window exists.
                WindowId owner = viewFactory.GetWindowsOfType<IApplicationMainWindowView>()[0].Id;
                using (ICameraConfigurationView view = viewFactory.CreateWindow<ICameraConfigurationView>(owner))
                {
                    view.SetModel(model);
                    view.SetSerialNumber(serialNumber);
                    view.ModalData = resolution;

                    // Any result other than Ok, including a cancel, yields null.
                    return view.ShowModal() == EnhancedDialogResult.Ok ? view.ModalData : null;
                }
            };
        }
    }
}
