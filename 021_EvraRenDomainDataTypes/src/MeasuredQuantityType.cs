/*
 * Flags enum of measured quantities: frame time, testing-machine load, position, extension,
 * stress, numbered sensor channels, synchronized timestamp and excitation frequency. Each member
 * is one bit, so a whole set of quantities fits in a single value.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes
{
    [Flags]
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum MeasuredQuantityType
    {
        /// <summary>
        /// Each member pins its serialized name with an explicit Value. Renaming a member therefore
        /// leaves stored data readable, while editing a Value string changes the serialized form.
        /// </summary>
        [EnumMember(Value = "FrameRelativeTimeSeconds")]
        [LocalizedDescription(ResourceType.DataTypes, "frameRelativeTimeSeconds")]
        FrameRelativeTimeSeconds = 1,
        /// <summary>
        /// The testing-machine members serialize with a "TestRig" prefix in place of their
        /// "TestingMachine" member names. Their localized description keys keep the testingMachine
        /// naming.
        /// </summary>
        [EnumMember(Value = "TestRigLoadN")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineLoadN")]
        TestingMachineLoadN = 2,
        [EnumMember(Value = "TestRigPositionMm")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachinePositionMm")]
        TestingMachinePositionMm = 4,
        [EnumMember(Value = "TestRigExtensionMm")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineExtensionMm")]
        TestingMachineExtensionMm = 8,
        [EnumMember(Value = "TestRigExtensionPercentage")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineExtensionPercentage")]
        TestingMachineExtensionPercentage = 16,
        [EnumMember(Value = "TestRigStressMPa")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineStressMPa")]
        TestingMachineStressMPa = 32,
        /// <summary>
        /// Sensor channels are numbered 3 to 7 and take the bits from 64 through 1024, directly
        /// after stress.
        /// </summary>
        [EnumMember(Value = "TestRigSensor3")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineSensor3")]
        TestingMachineSensor3 = 64,
        [EnumMember(Value = "TestRigSensor4")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineSensor4")]
        TestingMachineSensor4 = 128,
        [EnumMember(Value = "TestRigSensor5")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineSensor5")]
        TestingMachineSensor5 = 256,
        [EnumMember(Value = "TestRigSensor6")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineSensor6")]
        TestingMachineSensor6 = 512,
        [EnumMember(Value = "TestRigSensor7")]
        [LocalizedDescription(ResourceType.DataTypes, "testingMachineSensor7")]
        TestingMachineSensor7 = 1024,
        [EnumMember(Value = "SynchronizedTimestampSeconds")]
        [LocalizedDescription(ResourceType.DataTypes, "synchronizedTimestampSeconds")]
        SynchronizedTimestampSeconds = 2048,
        /// <summary>
        /// This is the highest bit in use, so a new quantity would take the next power of two,
        /// 8192.
        /// </summary>
        [EnumMember(Value = "ExcitationFrequencyHz")]
        [LocalizedDescription(ResourceType.DataTypes, "excitationFrequencyHz")]
        ExcitationFrequencyHz = 4096
    }
}
