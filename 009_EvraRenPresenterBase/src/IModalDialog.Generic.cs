/*
 * Modal dialog that also carries readable and settable data of type TModalData.
 */
namespace EvraRen.Presenter.Base
{
    public interface IModalDialog<TModalData> : IModalDialog
    {
        TModalData ModalData { get; set; }
    }
}
