/*
 * A graph data unit for a measured quantity, such as a camera frame time, a sync-box value or a
 * testing machine reading. The constructor uses three static tables to find the quantity's
 * physical unit, category and data source. Enabled is evaluated on every read against the active
 * procedure and the system settings, so it can change while the unit itself does not. The
 * identifier built here is what the frame's lookups and series names use.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;
using DomainTools = EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.GraphData
{
    public class MeasuredGraphDataUnit : GraphDataUnitBase
    {
        private readonly MeasuredGraphDataSeriesIdentifier _identifier;
        private readonly bool _referenceHasValue;
        private readonly MeasuredDataSourceType _source;

        /// <summary>
        /// The category, unit and source all come from the tables below; a quantity type that is
        /// missing from any of them throws KeyNotFoundException during construction.
        /// </summary>
        public MeasuredGraphDataUnit(double? dataValue, MeasuredQuantityType type, bool referenceHasValue)
            : base(dataValue, QuantityTypeToCategory[type])
        {
            _identifier = new MeasuredGraphDataSeriesIdentifier(type, QuantityTypeToUnit[type]);
            _source = QuantityTypeToSource[type];
            _referenceHasValue = referenceHasValue;
        }

        #region quantity mappings

        /// <summary>
        /// All three tables cover the same thirteen quantity types and have to be kept in step when
        /// a type is added.
        /// </summary>
        private static readonly Dictionary<MeasuredQuantityType, GraphPhysicalUnit> QuantityTypeToUnit
            = new Dictionary<MeasuredQuantityType, GraphPhysicalUnit>
        {
            { MeasuredQuantityType.FrameRelativeTimeSeconds, GraphPhysicalUnit.Second },
            { MeasuredQuantityType.ExcitationFrequencyHz, GraphPhysicalUnit.Hertz },
            { MeasuredQuantityType.SynchronizedTimestampSeconds, GraphPhysicalUnit.Second },
            { MeasuredQuantityType.TestingMachineExtensionMm, GraphPhysicalUnit.Millimeter },
            { MeasuredQuantityType.TestingMachineLoadN, GraphPhysicalUnit.Newton },
            { MeasuredQuantityType.TestingMachinePositionMm, GraphPhysicalUnit.Millimeter },
            { MeasuredQuantityType.TestingMachineStressMPa, GraphPhysicalUnit.MegaPascal },
            { MeasuredQuantityType.TestingMachineExtensionPercentage, GraphPhysicalUnit.Percentage }, 
            { MeasuredQuantityType.TestingMachineSensor3, GraphPhysicalUnit.NonDimensional }, 
            { MeasuredQuantityType.TestingMachineSensor4, GraphPhysicalUnit.NonDimensional }, 
            { MeasuredQuantityType.TestingMachineSensor5, GraphPhysicalUnit.NonDimensional }, 
            { MeasuredQuantityType.TestingMachineSensor6, GraphPhysicalUnit.NonDimensional }, 
            { MeasuredQuantityType.TestingMachineSensor7, GraphPhysicalUnit.NonDimensional }
        };

        private static readonly Dictionary<MeasuredQuantityType, GraphDataCategoryType> QuantityTypeToCategory =
            new Dictionary<MeasuredQuantityType, GraphDataCategoryType>
        {
            { MeasuredQuantityType.FrameRelativeTimeSeconds, GraphDataCategoryType.None },
            { MeasuredQuantityType.ExcitationFrequencyHz, GraphDataCategoryType.None },
            { MeasuredQuantityType.SynchronizedTimestampSeconds, GraphDataCategoryType.None },
            { MeasuredQuantityType.TestingMachineExtensionMm, GraphDataCategoryType.Relative },
            { MeasuredQuantityType.TestingMachineLoadN, GraphDataCategoryType.None },
            { MeasuredQuantityType.TestingMachinePositionMm, GraphDataCategoryType.Absolute },
            { MeasuredQuantityType.TestingMachineStressMPa, GraphDataCategoryType.None },
            { MeasuredQuantityType.TestingMachineExtensionPercentage, GraphDataCategoryType.None | GraphDataCategoryType.Strain },
            { MeasuredQuantityType.TestingMachineSensor3, GraphDataCategoryType.None },
            { MeasuredQuantityType.TestingMachineSensor4, GraphDataCategoryType.None },
            { MeasuredQuantityType.TestingMachineSensor5, GraphDataCategoryType.None },
            { MeasuredQuantityType.TestingMachineSensor6, GraphDataCategoryType.None }, 
            { MeasuredQuantityType.TestingMachineSensor7, GraphDataCategoryType.None }
        };

        private static readonly IDictionary<MeasuredQuantityType, MeasuredDataSourceType> QuantityTypeToSource =
            new Dictionary<MeasuredQuantityType, MeasuredDataSourceType>()
        {
            { MeasuredQuantityType.FrameRelativeTimeSeconds, MeasuredDataSourceType.Camera },
            { MeasuredQuantityType.ExcitationFrequencyHz, MeasuredDataSourceType.SyncBox },
            { MeasuredQuantityType.SynchronizedTimestampSeconds, MeasuredDataSourceType.SyncBox },
            { MeasuredQuantityType.TestingMachineLoadN, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachinePositionMm, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachineExtensionMm, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachineStressMPa, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachineSensor3, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachineSensor4, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachineSensor5, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachineSensor6, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachineSensor7, MeasuredDataSourceType.TestingMachine },
            { MeasuredQuantityType.TestingMachineExtensionPercentage, MeasuredDataSourceType.TestingMachine },
        };

        #endregion

        #region public properties

        public override GraphDataSeriesIdentifier SeriesIdentifier => _identifier;

        /// <summary>
        /// The checks run in order. Strain and stress quantities need their compute flags set in
        /// the specimen parameters of the active procedure. The quantity must be one of the active
        /// sensor types. A unit whose reference had a value is then enabled without any connection
        /// check. Otherwise a sync-box or testing machine source has to be connected; camera
        /// sources pass. For example, TestingMachineLoadN that is active, has no reference value
        /// and has no testing machine connected gives false.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var specimenParameters = TestingProcedureManager.Instance.ActiveProcedure.SpecimenParameters;
                if ((_identifier.Type == MeasuredQuantityType.TestingMachineExtensionPercentage && !specimenParameters.ComputeTestingMachineStrain) ||
                    (_identifier.Type == MeasuredQuantityType.TestingMachineStressMPa && !specimenParameters.ComputeTestingMachineStress))
                {
                    return false;
                }

                // HasFlag tests whether the active sensor set contains this quantity's flag.
                bool isActive = DomainTools.SettingsLocator.Instance.GetSettings<SystemSettings>().TestingMachineParameters.ActiveSensors.ActiveTypes.HasFlag(_identifier.Type);
                if (!isActive)
                {
                    return false;
                }

                // With a reference value present, the unit stays enabled even when its device is
                // disconnected.
                if (_referenceHasValue)
                {
                    return true;
                }

                var info = DomainTools.SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo;
                if ((!info.SyncBoxConnected && _source == MeasuredDataSourceType.SyncBox) ||
                    (!info.TestingMachineConnected && _source == MeasuredDataSourceType.TestingMachine))
                {
                    return false;
                }

                return true;
            }
        }
        #endregion

        #region utils

        public MeasuredQuantityType Type => _identifier.Type;

        #endregion
    }
}
