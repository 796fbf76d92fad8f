/*
 * Internal input kind numbered 1 and 2, so the default value of 0 matches neither member.
 */
namespace EvraRen.Domain.Testers
{
	internal enum TensoampInputType
	{
		BridgeAmplifier = 1,
		AnalogInput = 2
	}
}
