/*
 * WCF contract for creating a device of one chosen kind, each kind with its own connection or
 * input parameters, and for shutting down. Every create call is request-reply and declares a
 * TestingMachineFault, so a failed creation reaches the caller as a fault rather than going
 * unnoticed. Shutdown declares no fault contract.
 */
using InputOutputHelper;
using System.ServiceModel;

namespace EvraRen.Domain.Testers
{
    [ServiceContract]
    public interface ITestingMachineFactory
    {
		[OperationContract]
		[FaultContract(typeof(TestingMachineFault))]
		void CreateEdcTestingMachine(DoliEdcParameters pars, string productName);

		[OperationContract]
		[FaultContract(typeof(TestingMachineFault))]
		void CreateSobriEcuTestingMachine(ComDataParameters pars, int samplingRateHz);

		[OperationContract]
		[FaultContract(typeof(TestingMachineFault))]
		void CreateDigitalInput(ComDataParameters pars, DigitalInputFormat format);

		[OperationContract]
		[FaultContract(typeof(TestingMachineFault))]
		void CreateMccAnalogInput(AnalogInputParameters pars);

		[OperationContract]
		[FaultContract(typeof(TestingMachineFault))]
		void CreateAdvantechAnalogInput(AnalogInputParameters pars);

		[OperationContract]
		[FaultContract(typeof(TestingMachineFault))]
		void CreateTensoampAnalogInput(ComDataParameters connectionPars, AnalogInputParameters inputPars, int samplingRateHz);

		/// <summary>
		/// Takes the same arguments as CreateTensoampAnalogInput plus the TensoampChannelConfigs.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(TestingMachineFault))]
		void CreateTensoampAnalogBridge(ComDataParameters connectionPars,
			AnalogInputParameters inputPars,
			int samplingRateHz,
			TensoampChannelConfigs configs);

		[OperationContract]
		void Shutdown();
    }
}
