/*
 * Boolean converter that only hands the TesterTypes.active and TesterTypes.inactive texts to
 * CustomBooleanConverter.
 */
using EvraRen.Domain.Testers.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.Testers
{
    internal class ActiveInactiveBooleanConverter : CustomBooleanConverter
    {
        public ActiveInactiveBooleanConverter() : base(TesterTypes.active, TesterTypes.inactive)
        {
        }
    }
}
