/*
 * Declares the axis a measurement calibration applies to and a pair of measured and actual
 * positions. Also declares the contract that maps a point in millimetres to its corrected point.
 */
namespace EvraRen.Domain.Computation.Computers
{
    using System.Runtime.Serialization;
    using EvraRen.Domain.DataTypes.Geometry;

    [DataContract]
    public enum MeasurementCalibrationAxis
    {
        [EnumMember]
        X,

        [EnumMember]
        Y,

        [EnumMember]
        Z,

        [EnumMember]
        Undefined
    }

    public struct MeasurementCalibrationUnit
    {
        public double MeasuredPosition;
        public double ActualPosition;
    }

    public interface IMeasurementCalibration
    {
        MeasurementCalibrationAxis CalibratedAxis { get; }

        DoublePoint CorrectPoint(DoublePoint pointMm);
    }
}
