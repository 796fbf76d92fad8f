using System.ServiceModel;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Implemented by the client; all calls are one-way so the service never waits on it.
    /// </summary>
    [ServiceContract]
    public interface ITestingMachineCallback
    {
        /// <summary>
        /// Test is finished either because of an error or succesfully completed
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnTestFinished();

        /// <summary>
        /// Called whenever start button was pressed
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void OnTestStartButtonPressed();

		/// <summary>
		/// The message text arrives already localized and is shown as is.
		/// </summary>
		[OperationContract(IsOneWay = true)]
		void OnLocalizedUserMessage(string msg);
	}
}
