/*
 * Abstracts the creation of an analog-input control so the implementation can be substituted.
 */
namespace EvraRen.Domain.Testers.Advantech
{
    public interface IAiCtrlFactory
    {
        IAdvantechAiCtrl Create(bool useFrequencyFiltering);
    }
}
