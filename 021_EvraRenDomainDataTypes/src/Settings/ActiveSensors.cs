/*
 * Keeps the on/off state of every measured quantity as bits in the single ActiveTypes value, and
 * offers one boolean property per sensor so a property grid can switch each one. Every boolean
 * getter tests its bit with HasFlag, and every setter goes through SetFlag, so ActiveTypes is the
 * only stored state and the booleans are views onto it. The constructor first turns on every bit
 * defined by the enum and then clears Sensor3 to Sensor7. As a result, a new instance starts with
 * load, position, extension and any other enum members active.
 */
using System;
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// It serves in UI settings to allow switching each sensor active or inactive.
    /// </summary>
    public class ActiveSensors : MemberwiseEqualityAndClonableObject
    {
        public ActiveSensors()
        {
            // OR-ing every enum value sets each bit that any member defines. A zero-valued member
            // or a composite member adds no bits beyond those already set by the others.
            foreach (MeasuredQuantityType currentSensor in Enum.GetValues(typeof (MeasuredQuantityType)))
            {
                ActiveTypes |= currentSensor;
            }
            // These clears must come after the loop, because the loop has just switched these five
            // sensors on along with everything else. Swapping the order would leave them active by
            // default.
            SetFlag(MeasuredQuantityType.TestingMachineSensor3,false);
            SetFlag(MeasuredQuantityType.TestingMachineSensor4,false);
            SetFlag(MeasuredQuantityType.TestingMachineSensor5,false);
            SetFlag(MeasuredQuantityType.TestingMachineSensor6,false);
            SetFlag(MeasuredQuantityType.TestingMachineSensor7,false);
        }
        /// <summary>
        /// This is the backing store for all seven boolean properties below, and it is hidden from
        /// the grid so users toggle sensors one by one. Assigning it directly changes every
        /// sensor's state at once.
        /// </summary>
        [Browsable(false)]
        public MeasuredQuantityType ActiveTypes
        {
            get;
            set;
        }

        [LocalizedDisplayName(ResourceType.DataTypes, "testingMachineLoadN")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool LoadN
        {
            // The getter reports active only when every bit of the flag is present in ActiveTypes.
            get { return (ActiveTypes).HasFlag(MeasuredQuantityType.TestingMachineLoadN); }
            set
            {
                SetFlag(MeasuredQuantityType.TestingMachineLoadN, value);
            }
        }

        [LocalizedDisplayName(ResourceType.DataTypes, "testingMachinePositionMm")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool PositionMm
        {
            get { return (ActiveTypes).HasFlag(MeasuredQuantityType.TestingMachinePositionMm); }
            set
            {
                SetFlag(MeasuredQuantityType.TestingMachinePositionMm, value);
            }
        }

        [LocalizedDisplayName(ResourceType.DataTypes, "testingMachineExtensionMm")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool ExtensionMm
        {
            get { return (ActiveTypes).HasFlag(MeasuredQuantityType.TestingMachineExtensionMm); }
            set
            {
                SetFlag(MeasuredQuantityType.TestingMachineExtensionMm, value);
            }
        }
        [LocalizedDisplayName(ResourceType.DataTypes, "testingMachineSensor3")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool Sensor3
        {
            get { return (ActiveTypes).HasFlag(MeasuredQuantityType.TestingMachineSensor3); }
            set
            {
                SetFlag(MeasuredQuantityType.TestingMachineSensor3, value);
            }
        }
        [LocalizedDisplayName(ResourceType.DataTypes, "testingMachineSensor4")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool Sensor4
        {
            get { return (ActiveTypes).HasFlag(MeasuredQuantityType.TestingMachineSensor4); }
            set
            {
                SetFlag(MeasuredQuantityType.TestingMachineSensor4, value);
            }
        }
        [LocalizedDisplayName(ResourceType.DataTypes, "testingMachineSensor5")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool Sensor5
        {
            get { return (ActiveTypes).HasFlag(MeasuredQuantityType.TestingMachineSensor5); }
            set
            {
                SetFlag(MeasuredQuantityType.TestingMachineSensor5, value);
            }
        }
        [LocalizedDisplayName(ResourceType.DataTypes, "testingMachineSensor6")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool Sensor6
        {
            get { return (ActiveTypes).HasFlag(MeasuredQuantityType.TestingMachineSensor6); }
            set
            {
                SetFlag(MeasuredQuantityType.TestingMachineSensor6, value);
            }
        }
        [LocalizedDisplayName(ResourceType.DataTypes, "testingMachineSensor7")]
        [LocalizedDescription(ResourceType.Settings, "activeSensorsDesc")]
        [TypeConverter(typeof(ActiveInactiveBooleanConverter))]
        public bool Sensor7
        {
            get { return (ActiveTypes).HasFlag(MeasuredQuantityType.TestingMachineSensor7); }
            set
            {
                SetFlag(MeasuredQuantityType.TestingMachineSensor7, value);
            }
        }

        /// <summary>
        /// Setting ORs the flag in and clearing ANDs with its complement, so bits for other sensors
        /// are untouched. For example, ActiveTypes 0111 cleared with 0010 gives 0101. Setting a bit
        /// that is already set, or clearing one already clear, changes nothing.
        /// </summary>
        private void SetFlag(MeasuredQuantityType type, bool onNotOff)
        {
            if (onNotOff)
            {
                ActiveTypes |= type;
            }
            else
            {
                ActiveTypes &= ~type;
            }
        }
    }
}
