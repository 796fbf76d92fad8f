/*
 * Groups the USB relay settings: serial connection parameters, a switch-state delay and a
 * communication timeout. The constructor sets the defaults: no parity, 500 ms and 5000 ms. The two
 * integer setters do no range checking, so any int is stored as given. ConnectionParameters
 * appears as an expandable nested object in the grid.
 */
using System.ComponentModel;
using InputOutputHelper;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Holds parameters related to communication with USB relay controller.
    /// </summary>
    public class UsbRelayParameters : MemberwiseEqualityAndClonableObject
    {
        public UsbRelayParameters()
        {
            // Only parity is set explicitly; every other connection field keeps whatever
            // ComDataParameters itself initializes.
            ConnectionParameters = new ComDataParameters { Parity = ParityDescribed.None };
            SwitchStateDelayMs = 500;
            CommunicationTimoutMs = 5000;
        }

        [LocalizedDisplayName(ResourceType.Settings, "connectionParams")]
        [LocalizedDescription(ResourceType.Settings, "connectionParamsDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ComDataParameters ConnectionParameters
        {
            get; set;
        }

        [LocalizedDisplayName(ResourceType.Settings, "usbRelaySwitchStateDelay")]
        [LocalizedDescription(ResourceType.Settings, "usbRelaySwitchStateDelayDesc")]
        public int SwitchStateDelayMs
        {
            get; set;
        }

        [LocalizedDisplayName(ResourceType.Settings, "usbRelayComTimeout")]
        [LocalizedDescription(ResourceType.Settings, "usbRelayComTimeoutDesc")]
        public int CommunicationTimoutMs
        {
            get; set;
        }
    }
}
