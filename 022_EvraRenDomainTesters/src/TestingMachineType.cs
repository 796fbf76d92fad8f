/*
 * Testing-machine kind with explicit values 0 to 7, with None at 0. The other seven names line up
 * with the create calls of ITestingMachineFactory, and TensoampAnalogBridgeInput pairs with
 * CreateTensoampAnalogBridge. Unlike most sibling enums it has no DataContract attribute.
 */
using EvraRen.Utilities;
using System.ComponentModel;

namespace EvraRen.Domain.Testers
{
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum TestingMachineType
    {
        [LocalizedDescription("none")]
        None = 0,

        [LocalizedDescription("doliEdc")]
        DoliEdc = 1,

        [LocalizedDescription("SobriEcu")]
        SobriEcu = 2,

        [LocalizedDescription("mccAnalogInput")]
        MccAnalogInput = 3,

        [LocalizedDescription("advantechAnalogInput")]
        AdvantechAnalogInput = 4,

        [LocalizedDescription("tensoampAnalogInput")]
        TensoampAnalogInput = 5,

        [LocalizedDescription("tensoampAnalogBridgeInput")]
        TensoampAnalogBridgeInput = 6,

        [LocalizedDescription("digitalInput")]
        DigitalInput = 7
    }
}
