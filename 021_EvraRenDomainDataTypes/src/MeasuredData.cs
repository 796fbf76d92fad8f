/*
 * Holds one camera frame's timing, batch id and optional testing-machine and sync-box readings,
 * and turns them into graph values and CSV rows. GetGraphData walks every MeasuredQuantityType
 * value, asks GetSelectedQuantity for this frame's value and the reference frame's value, and
 * pairs them into MeasuredGraphDataUnit items. ChangeQuantityValue writes back through the same
 * quantity types by swapping in cloned FrameInfo, SensorData or SyncBoxData values. Stress and
 * strain are derived on each call from the active testing procedure's specimen parameters and are
 * never stored.
 */
namespace EvraRen.Domain.DataTypes
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using System.Runtime.Serialization;

    using EvraRen.Domain.DataTypes.GraphData;
    using EvraRen.Domain.Testers;
    using EvraRen.Domain.Cameras;

    using EvraRen.Utilities;

    /// <summary>
    /// One measured frame from a camera.
    /// </summary>
    [DataContract]
    public class MeasuredData : IMeasuredData, ICsvExportable
    {
        #region Fields

        /// <summary>
        /// Shared cache of every MeasuredQuantityType value; it fixes the length and order of each
        /// array that GetGraphData and GetEmptyGraphData return.
        /// </summary>
        private static MeasuredQuantityType[] _measuredQuantityTypes;

        #endregion

        #region Constructors and Destructors

        public MeasuredData(
            CameraFrameInfo frameInfo,
            int batchId = 0,
            SensorData? testingMachineSensorData = null,
            SyncBoxData? syncBoxData = null)
        {
            // Every timing property dereferences FrameInfo, so a null frame is rejected here
            // instead of failing later.
            this.FrameInfo = frameInfo ?? throw new ArgumentNullException(nameof(frameInfo));
            this.BatchId = batchId;
            this.TestingMachineSensorData = testingMachineSensorData;
            this.SyncBoxData = syncBoxData;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Precise timing info for the data.
        /// </summary>
        [DataMember]
        public CameraFrameInfo FrameInfo { get; private set; }

        /// <summary>
        /// Identifier for the measurement batch this data belongs to.
        /// </summary>
        [DataMember]
        public int BatchId { get; private set; }

        /// <summary>
        /// Measures forces and extension of the actual testing machine.
        /// </summary>
        /// <remarks>
        /// Nullable: Does not exist if gb    r offline analysis on existing measurement data.
        /// </remarks>
        [DataMember(Name = "TestRigSensorData", EmitDefaultValue = false)]
        public SensorData? TestingMachineSensorData { get; set; }
        
        /// <summary>
        /// Measures frequency of SyncBox
        /// </summary>
        /// <remarks>
        /// Nullable: Does not exist if no SyncBox is present
        /// </remarks>
        [DataMember(EmitDefaultValue = false)]
        public SyncBoxData? SyncBoxData { get; set; }
        #endregion

        /// <summary>
        /// Prefers the camera's own clock and falls back to the computer clock when the camera
        /// reported no time.
        /// </summary>
        public double FrameRelativeTimeSeconds
        {
            get { return FrameInfo.CameraInternalTimeSeconds ?? FrameInfo.ComputerClockTimeSeconds; }
        }

        private static MeasuredQuantityType[] MeasuredQuantityTypes
        {
            // Filled on first access from Enum.GetValues, which returns the values sorted by their
            // underlying numbers; later calls reuse the same array.
            get { return _measuredQuantityTypes ?? (_measuredQuantityTypes = Enum.GetValues(typeof(MeasuredQuantityType)).OfType<MeasuredQuantityType>().ToArray()); }
        }

        public double ComputationTimestampSeconds
        {
            get
            {
                // A missing sync-box record, a null timestamp or a negative one (for example -1)
                // all fall through to the frame clocks below.
                if (this.SyncBoxData?.SynchronizedTimestampSec is double currentTime && currentTime >= 0)
                {
                    return currentTime;
                }
                return this.FrameInfo.CameraInternalTimeSeconds ?? this.FrameInfo.ComputerClockTimeSeconds;
            }
        }

        /// <summary>
        /// Data-contract deserialization does not run the constructor, so a payload without
        /// FrameInfo would leave it null.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // The substitute frame has id 0, DateTime.MinValue, computer time 0 and no camera
            // time, so FrameRelativeTimeSeconds reads 0 for such a record.
            this.FrameInfo = this.FrameInfo ??
                    new CameraFrameInfo(
                        frameId: 0,
                        dateTime: DateTime.MinValue,
                        computerClockTimeSeconds: 0,
                        cameraInternalTimeSeconds: null);
        }

        #region Methods
        /// <summary>
        /// Returns null whenever the needed reading is absent; referenceData is read only for the
        /// strain case.
        /// </summary>
        private double? GetSelectedQuantity(MeasuredQuantityType quantityType, MeasuredData referenceData)
        {
            // Read up front for every quantity, so an active procedure must exist even when only a
            // raw sensor value is asked for.
            TestingMachineSpecimenParameters parameters = TestingProcedureManager.Instance.ActiveProcedure.SpecimenParameters;

            switch (quantityType)
            {
                case MeasuredQuantityType.FrameRelativeTimeSeconds:
                    return this.FrameRelativeTimeSeconds;
                case MeasuredQuantityType.ExcitationFrequencyHz:
                    return this.SyncBoxData?.ExcitationFrequencyHz;
                case MeasuredQuantityType.SynchronizedTimestampSeconds:
                    return this.SyncBoxData?.SynchronizedTimestampSec;
                case MeasuredQuantityType.TestingMachineLoadN:
                    return this.TestingMachineSensorData?.ForceN;
                case MeasuredQuantityType.TestingMachinePositionMm:
                    return this.TestingMachineSensorData?.PositionMm;
                case MeasuredQuantityType.TestingMachineExtensionMm:
                    return this.TestingMachineSensorData?.ExtensionMm;
                case MeasuredQuantityType.TestingMachineStressMPa:
                    double? stress = null;
                    // Stress is produced only when the procedure enables it and this frame has
                    // sensor data.
                    if (parameters.ComputeTestingMachineStress && this.TestingMachineSensorData != null)
                    {
                        stress = MeasuredData.ComputeStress(parameters.Specimen.CrossSectionArea, this.TestingMachineSensorData.Value.ForceN);
                    }
                    return stress;
                case MeasuredQuantityType.TestingMachineExtensionPercentage:
                    double? strain = null;
                    // Strain needs the option enabled and sensor data on both this frame and the
                    // reference frame.
                    if (parameters.ComputeTestingMachineStrain && this.TestingMachineSensorData != null &&
                        referenceData.TestingMachineSensorData != null)
                    {
                        SensorData currentSensorData = this.TestingMachineSensorData.Value;
                        SensorData referenceSensorData = referenceData.TestingMachineSensorData.Value;

                        // Strain is measured from position, not from the extension reading.
                        if (currentSensorData.PositionMm != null && referenceSensorData.PositionMm != null)
                        {

                            double? change = currentSensorData.PositionMm - referenceSensorData.PositionMm;

                            const double percentageConst = 100;
                            // Example: position 50.5 mm against reference 50.0 mm with L0 of 25 mm
                            // gives 0.5 / 25 = 0.02, which becomes 2 percent.
                            double? changeOverOriginalGaugeLengthMm = change / parameters.Specimen.L0Mm;

                            strain = percentageConst * changeOverOriginalGaugeLengthMm;
                        }
                    }
                    return strain;
                case MeasuredQuantityType.TestingMachineSensor3:
                    return this.TestingMachineSensorData?.Sensor3;
                case MeasuredQuantityType.TestingMachineSensor4:
                    return this.TestingMachineSensorData?.Sensor4;
                case MeasuredQuantityType.TestingMachineSensor5:
                    return this.TestingMachineSensorData?.Sensor5;
                case MeasuredQuantityType.TestingMachineSensor6:
                    return this.TestingMachineSensorData?.Sensor6;
                case MeasuredQuantityType.TestingMachineSensor7:
                    return this.TestingMachineSensorData?.Sensor7;
                // Any enum member without a case here makes GetGraphData throw, since it asks for
                // every member.
                default:
                    throw new ArgumentException("Specified quantity type does not exist.");
            }
        }

        /// <summary>
        /// Stress and strain percentage have no case, so changing them does nothing; every other
        /// quantity replaces its container with a clone, or with a new one holding only that value
        /// when none existed yet.
        /// </summary>
        public void ChangeQuantityValue(MeasuredQuantityType quantityType, double? newValue)
        {
            switch (quantityType)
            {
                case MeasuredQuantityType.FrameRelativeTimeSeconds:
                    // Sets the camera time that FrameRelativeTimeSeconds reads first; passing null
                    // makes it fall back to the computer clock.
                    this.FrameInfo = this.FrameInfo.CloneWithChangedCameraTimeSeconds(newValue);
                    break;

                case MeasuredQuantityType.TestingMachineLoadN:
                    this.TestingMachineSensorData = this.TestingMachineSensorData?.CloneWithChangedValue(SensorType.ForceN, newValue)
                                                                                  ?? new SensorData(){ForceN = newValue};
                    break;
                case MeasuredQuantityType.TestingMachinePositionMm:
                    this.TestingMachineSensorData = this.TestingMachineSensorData?.CloneWithChangedValue(SensorType.PositionMm, newValue)
                                                                                  ?? new SensorData(){PositionMm = newValue};
                    break;
                case MeasuredQuantityType.TestingMachineExtensionMm:
                    this.TestingMachineSensorData = this.TestingMachineSensorData?.CloneWithChangedValue(SensorType.ExtensionMm, newValue)
                                                                                  ?? new SensorData() { ExtensionMm = newValue };
                    break;
                case MeasuredQuantityType.TestingMachineSensor3:
                    this.TestingMachineSensorData = this.TestingMachineSensorData?.CloneWithChangedValue(SensorType.Sensor3, newValue)
                                                                                  ?? new SensorData() { Sensor3 = newValue };
                    break;
                case MeasuredQuantityType.TestingMachineSensor4:
                    this.TestingMachineSensorData = this.TestingMachineSensorData?.CloneWithChangedValue(SensorType.Sensor4, newValue)
                                                                                  ?? new SensorData() { Sensor4 = newValue };
                    break;
                case MeasuredQuantityType.TestingMachineSensor5:
                    this.TestingMachineSensorData = this.TestingMachineSensorData?.CloneWithChangedValue(SensorType.Sensor5, newValue)
                                                                                  ?? new SensorData() { Sensor5 = newValue };
                    break;
                case MeasuredQuantityType.TestingMachineSensor6:
                    this.TestingMachineSensorData = this.TestingMachineSensorData?.CloneWithChangedValue(SensorType.Sensor6, newValue)
                                                                                  ?? new SensorData() { Sensor6 = newValue };
                    break;
                case MeasuredQuantityType.TestingMachineSensor7:
                    this.TestingMachineSensorData = this.TestingMachineSensorData?.CloneWithChangedValue(SensorType.Sensor7, newValue)
                                                                                  ?? new SensorData() { Sensor7 = newValue };
                    break;
                case MeasuredQuantityType.SynchronizedTimestampSeconds:
                    this.SyncBoxData = this.SyncBoxData?.CloneWithChangedTimestampSec(newValue) ?? new SyncBoxData(){SynchronizedTimestampSec = newValue};
                    break;
                case MeasuredQuantityType.ExcitationFrequencyHz:
                    this.SyncBoxData = this.SyncBoxData?.CloneWithChangedFrequencyHz(newValue) 
                                       ?? new SyncBoxData(){ExcitationFrequencyHz = newValue};
                    break;
            }
        }

        /// <summary>
        /// The third argument tells whether the reference frame itself has the quantity; for strain
        /// the reference is compared with itself, so it yields 0 and counts as present whenever its
        /// position exists.
        /// </summary>
        public MeasuredGraphDataUnit[] GetGraphData(MeasuredData referenceData)
        {
            return MeasuredQuantityTypes.Select(item => new MeasuredGraphDataUnit(GetSelectedQuantity(item, referenceData),
                item, referenceData.GetSelectedQuantity(item, referenceData) != null)).ToArray();
        }

        /// <summary>
        /// Example: 1000 N over 20 mm² gives 50, which is MPa for those units; an area whose
        /// magnitude is at most double.Epsilon, or a null force, yields null.
        /// </summary>
        public static double? ComputeStress(double crossSectionArea, double? force)
        {
            if (Math.Abs(crossSectionArea) > double.Epsilon && force != null)
            {
                return force.Value / crossSectionArea;
            }

            return null;
        }

        /// <summary>
        /// Same length and order as GetGraphData, with every value null and every reference flag
        /// false.
        /// </summary>
        public static MeasuredGraphDataUnit[] GetEmptyGraphData()
        {
            return MeasuredQuantityTypes.Select(item => new MeasuredGraphDataUnit(null, item, false)).ToArray();
        }

        #region Serialization
        #endregion

        public void ClearBatchId()
        {
            // Zero is also the constructor's default batch id.
            BatchId = 0;
        }

        public void DiscardCameraTime()
        {
            // Afterwards the timing properties use the computer clock, unless
            // ComputationTimestampSeconds finds a valid sync-box timestamp.
            FrameInfo = FrameInfo.CloneWithChangedCameraTimeSeconds(null);
        }

        [SuppressMessage("Microsoft.Contracts", "RemoveUnnecessaryImplicitInterfaceImplementation", Justification = "Suppressing here because the workaround (adding interface implementation to the class declaration) generates also a lot of warnings.")]
        #endregion

        #region CSV

        private void ObjectInvariant()
        {
            
        }

        public IEnumerable<string> ExtractCsvHeaders()
        {
            // Column order must match ExtractCsvValues: the frame's columns first, then the batch
            // id.
            return FrameInfo.ExtractCsvHeaders().Concat(new[] { EvraRen.Domain.DataTypes.Properties.DataTypes.batchId });
        }

        public IEnumerable<string> ExtractCsvValues(string decimalFormat)
        {
            // decimalFormat applies only to the frame's values; the integer batch id is written
            // with its default formatting.
            return FrameInfo.ExtractCsvValues(decimalFormat).Concat(new[] { BatchId.ToString() });
        }
        #endregion
    }
}
