/*
 * Chooses the averaging waveform control when frequency filtering is requested, and otherwise the
 * single-read instant control.
 */
namespace EvraRen.Domain.Testers.Advantech
{
    public class AiCtrlFactory : IAiCtrlFactory
    {
        public IAdvantechAiCtrl Create(bool useFrequencyFiltering)
        {
            return useFrequencyFiltering ? (IAdvantechAiCtrl)new AdvantechWaveformAiCtrl() : new AdvantechInstantAiCtrl();
        }
    }
}
