using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using InputOutputHelper;
using EvraRen.Domain.Testers.Properties;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    ///     Initializes a new instance of the <see cref="TensoampAnalogInput" /> class using the base implementation of a
    ///     general Tensoamp analog input.
    ///     Works like a WCF service: http://msdn.microsoft.com/en-us/library/ms730294.aspx
    ///     Inherits from <see cref="TensoampBase" />.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class TensoampAnalogInput : TensoampBase
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="TensoampAnalogInput" /> class.
        /// </summary>
        /// <param name="connectionParams">The connection parameters.</param>
        /// <param name="channelPars">The parameters for this testing machine.</param>
        public TensoampAnalogInput(ComDataParameters connectionParams, AnalogInputParameters channelPars, int samplingRateHz)
            : base(connectionParams, channelPars)
        {
            // Every active channel is configured as an analog input before sampling starts.
            Initialize();
            Start(samplingRateHz);
        }

        private void Initialize()
        {
            var channels = GetActiveChannels();

            foreach (var channel in channels)
            {
                // Channel numbers are cast to byte, so they must fit in 0 to 255.
                TensoampCtrl.ConfigureChannelToAi((byte)channel.ChannelNumber);
            }
        }
    }
}
